/*
 * Exercises enemy, boss and projectile scripts by building each one much as a scene would and then
 * checking where things are, which named objects are alive and what the shared statics hold after
 * a set stretch of game time. The base SceneTest constructor runs first and empties the world;
 * this constructor then resets the script statics, which survive that reset. Enemy, Prefab and
 * Make build the objects, Hit lands a tagged shot for a single step, Run advances time in 0.02 s
 * steps, and Live counts active objects by name. Tests that need other static values set them
 * after construction.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies, bosses and projectiles: each built as a scene holds it, with its body,
/// box, prefabs and player, and stepped by the engine loop.
/// </summary>
public class EnemiesTests : SceneTest
{
    public EnemiesTests()
    {
        // The scripts read and write these statics, and Engine.Reset does not touch them, so every
        // test starts from level 1, no event, no contact type and zero experience, points and
        // score.
        PlayerScript.ToEvent = 0;
        PlayerScript.OnHG = 0;
        PlayerScript.cgType = 0;
        PlayerScript.PlayerLevel = 1;
        PlayerScript.PlayerExp = 0;
        PlayerScript.LevelExp = 0;
        PlayerScript.LevelPoints = 0;
        PlayerScript.ClearLevel = 0;
        PlayerScript.PlayerMoveStages = 0;
        GameStatusScript.EnemySpeedPurchased = 0;
        GameStatusScript.playerScore = 0;
        GameStatusScript.playerExperience = 0;
    }

    /// <summary>
    /// Same player as the base class builds, but with its box set to 0.2 by 0.2, so whether it
    /// touches an enemy depends on a small, known size.
    /// </summary>
    static new GameObject Player(float x, float y = 0f)
    {
        GameObject player = SceneTest.Player(x, y);
        player.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        return player;
    }

    /// <summary>A prefab: an inactive object the scene's Instantiate copies.</summary>
    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        // Live filters on activeSelf, so the inactive prefab itself is never counted; only the
        // copies fired from it are.
        prefab.SetActive(false);
        return prefab;
    }

    static T Prefab<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject prefab = Prefab(name);
        T script = prefab.AddComponent<T>();
        // Wire fills the script's unset Inspector fields with blank placeholders, so copies made
        // from this prefab find objects rather than nulls.
        Wire(script);
        return script;
    }

    static T Enemy<T>(float x = 0f, float y = 0f) where T : MonoBehaviour, new()
    {
        // Make gives the object both the name and the tag "Enemy"; the body and box added next let
        // Hit's shot make contact with it.
        T enemy = Make<T>("Enemy", "Enemy");
        enemy.gameObject.AddComponent<Rigidbody2D>();
        enemy.gameObject.AddComponent<BoxCollider2D>();
        enemy.transform.position = new Vector3(x, y, 0f);
        return enemy;
    }

    /// <summary>A player's shot with this tag enters the target's box for one step.</summary>
    static void Hit(Component target, string tag)
    {
        // The tag picks which damage rule the target applies, for example "Bullet" or "BulletB" in
        // the damage-band theory.
        var shot = new GameObject("Shot") { tag = tag };
        shot.AddComponent<Rigidbody2D>();
        shot.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.1f);
        shot.transform.position = target.transform.position;
        Engine.Step();
        // Moving the shot far away before destroying it limits the contact to the single step
        // above.
        shot.transform.position = new Vector3(1000f, 1000f, 0f);
        Object.Destroy(shot);
    }

    static GameObject[] Live(string name)
    {
        return Engine.Objects.Where(o => o.name == name && o.activeSelf).ToArray();
    }

    // N1
    [Fact]
    public void ChaserWalksToThePlayersLeftWithinSightAndDiesWithParticlesAndExperience()
    {
        Player(3f);
        var near = Enemy<Enemy01Script>(0f);
        var far = Enemy<Enemy01Script>(-10f);
        near.EnemyDefeatParticlesPrefab = Prefab("DefeatParticles");

        // Half a second is 25 steps of 0.02 s. The near chaser is expected to cover 1 unit toward
        // the player at x = 3, while the one 13 units away stays put.
        Run(0.5f);
        Assert.Equal(1f, near.transform.position.x, 2);
        Assert.Equal(-10f, far.transform.position.x, 2);
        Assert.Equal(-1f, near.transform.localScale.x);

        Hit(near, "BulletE");
        Assert.Equal(1f, near.actualHP);
        // Waits past the one-second knockback covered by the knockback test, so the next hit
        // counts.
        Run(1.2f);
        Hit(near, "Bullet");
        Run(0.1f);

        // A destroyed component compares equal to null, so this checks that the defeat removed the
        // enemy.
        Assert.True(near == null);
        Assert.Single(Live("DefeatParticles"));
        Assert.Equal(20f, PlayerScript.PlayerExp);
        Assert.Empty(Engine.Errors);
    }

    // N2 and N8's timed, facing effect
    [Fact]
    public void MeleeSwipeStrikesAPlayerInReachOnceEveryTwoAndAHalfSeconds()
    {
        GameObject player = Player(0.8f);
        var enemy = Enemy<Enemy01AScript>(0f);
        enemy.player = player.transform;
        enemy.ProjectilE01aPrefab = Prefab<ProjectilE01AScript>("Swipe").gameObject;

        // Two steps into the run a swipe should already exist, facing the player on the enemy's
        // right.
        Run(0.04f);
        GameObject swipe = Live("Swipe").Single();
        Assert.Equal(-1f, swipe.transform.localScale.x);
        Assert.Contains("E01aATrigger", enemy.animator.triggers);
        Run(0.5f);
        Assert.True(swipe == null);

        player.transform.position = new Vector3(-0.8f, 0f, 0f);
        // The first swipe came at about 0.04 s, so 0.04 + 0.5 + 1.9 = 2.44 s is still inside the
        // 2.5 s wait. The extra 0.1 s brings it to 2.54 s, and the next swipe then faces the
        // player now on the left.
        Run(1.9f);
        Assert.Empty(Live("Swipe"));
        Run(0.1f);
        Assert.Equal(1f, Live("Swipe").Single().transform.localScale.x);
        Assert.Equal(0f, enemy.transform.position.x, 3);
    }

    // N3 and N8's aimed shot
    [Fact]
    public void ChaserShooterClosesInThenFiresAShotThatEndsOnThePlayer()
    {
        GameObject player = Player(4f);
        var enemy = Enemy<Enemy02Script>(0f);
        enemy.player = player.transform;
        ProjectilE02Script shot = Prefab<ProjectilE02Script>("Shot02");
        shot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        enemy.ProjectilPrefab = shot.gameObject;

        // At 1 unit per second the chaser is expected at x = 0.5 after 0.5 s, with no shot yet.
        Run(0.5f);
        Assert.Equal(0.5f, enemy.transform.position.x, 2);
        Assert.Empty(Live("Shot02"));

        // A total of 1.06 s in, exactly one shot is live and the animator's E02A flag is set.
        Run(0.56f);
        GameObject fired = Live("Shot02").Single();
        Assert.True(enemy.animator.GetBool("E02A"));
        Run(0.5f);
        Assert.InRange(fired.transform.position.x, 1f, 2f);
        Run(0.9f);
        Assert.True(fired == null);
        Assert.Empty(Engine.Errors);
    }

    // N4 and N8's spawner
    [Fact]
    public void FourDirectionChaserFiresTheShotForThePlayersSide()
    {
        GameObject player = Player(3f);
        var enemy = Enemy<Enemy08Script>(0f);
        enemy.player = player.transform;
        enemy.ProjectilPrefab = Prefab("ShotLeft");
        ProjectilE08Script spawner = Prefab<ProjectilE08Script>("ShotRight");
        spawner.ProjectilRightPrefab = Prefab("Bolt");
        enemy.ProjectilRightPrefab = spawner.gameObject;

        Run(0.5f);
        Assert.True(enemy.animator.GetBool("MoveRight"));
        Assert.Equal(1f, enemy.transform.position.x, 2);

        // At 1.04 s a right-hand shot exists and no left one does, because the player is still on
        // the right.
        Run(0.54f);
        GameObject right = Live("ShotRight").Single();
        Assert.Empty(Live("ShotLeft"));
        // The right-hand shot is itself a spawner: within 0.12 s it puts out one Bolt, and 0.2 s
        // later it is gone.
        Run(0.12f);
        Assert.Single(Live("Bolt"));
        Run(0.2f);
        Assert.True(right == null);

        player.transform.position = new Vector3(enemy.transform.position.x - 0.9f, 0f, 0f);
        Run(2.3f);
        Assert.Single(Live("ShotLeft"));
        Assert.True(enemy.animator.GetBool("MoveLeft"));

        float hp = enemy.actualHP;
        // At level 1 a BulletB hit is expected to cost 3 HP.
        Hit(enemy, "BulletB");
        Assert.Equal(hp - 3f, enemy.actualHP);

        // Enemy10's aimed shot fires at a player on its right as on its left.
        Engine.Reset();
        Player(0.5f);
        var aimed = Enemy<Enemy10Script>(0f);
        aimed.ProjectilPrefab = Prefab("Shot10");
        // 0.1 s is five steps, enough for one aimed shot at a player standing 0.5 to the right.
        Run(0.1f);
        Assert.Single(Live("Shot10"));
    }

    // N5 and N8's constant-velocity bullet
    [Fact]
    public void TurretFiresAStraightBulletAtAPlayerInRangeThatEndsAfterOneSecond()
    {
        Player(-2.5f);
        var turret = Enemy<Enem03Script>(0f);
        Enemy03BulletScript bullet = Prefab<Enemy03BulletScript>("TurretBullet");
        bullet.rb2D = bullet.gameObject.AddComponent<Rigidbody2D>();
        // A negative speed sends the bullet toward the player on the left.
        bullet.bulletSpeed = -4f;
        turret.Enemy03BulletPrefab = bullet.gameObject;

        Run(0.02f);
        GameObject fired = Live("TurretBullet").Single();
        Run(0.5f);
        // After 0.5 s at speed -4 the bullet has moved 2 units left, to x = -2; its height is
        // expected at 1.5 to one decimal place.
        Assert.Equal(-2f, fired.transform.position.x, 1);
        Assert.Equal(1.5f, fired.transform.position.y, 1);
        Run(0.5f);
        Assert.True(fired == null);
        // 2.62 s after the first shot exactly one bullet is live again, so the turret fires again
        // while the first bullet is gone.
        Run(1.6f);
        Assert.Single(Live("TurretBullet"));
        Assert.Equal(0f, turret.transform.position.x);
    }

    // N6
    [Fact]
    public void LevelScaledEnemyShowsItsHpOnItsBarAndGivesLevelRewards()
    {
        PlayerScript.PlayerLevel = 3;
        StageTimeScript.NoEnemiesOnField = 0;
        Player(10f);
        var enemy = Enemy<Enemy02AScript>(0f);
        enemy.DropRecovery = 1;
        enemy.DropRecoveryPrefab = Prefab("Recovery");

        Run(0.04f);
        // At player level 3 this enemy is expected to start with 22 HP, to show "22" as its max,
        // and to add one to the field count.
        Assert.Equal(22f, enemy.actualHP);
        Assert.Equal("22", enemy.EnemyMaxHPtext.text);
        Assert.Equal(1f, StageTimeScript.NoEnemiesOnField);

        Hit(enemy, "Splash");
        Engine.Step();
        // The Splash hit takes 22 − 7 = 15 HP, and the bar fill is 7 / 22 ≈ 0.318.
        Assert.Equal(7f, enemy.actualHP);
        Assert.Equal(7f / 22f, enemy.EnemyHPBarr.fillAmount, 3);

        Run(0.3f);
        Hit(enemy, "Bullet");
        Run(0.1f);
        Assert.True(enemy == null);
        Assert.Single(Live("Recovery"));
        // Defeat is expected to give 15 level experience and 12 level points, drop one recovery
        // item because DropRecovery is 1, and bring the field count back to 0.
        Assert.Equal(15f, PlayerScript.LevelExp);
        Assert.Equal(12f, PlayerScript.LevelPoints);
        Assert.Equal(0f, StageTimeScript.NoEnemiesOnField);
    }

    // BossC family
    [Fact]
    public void BossCFiresItsVolleyAndHoldsItsShareOfTheBossCountUntilDefeat()
    {
        StageBossCV2Script.CanSpawnBoss = 0;
        Player(-3f);
        var boss = Enemy<BossCV2AScript>(0f);
        boss.ProjectilLeftPrefab = Prefab("BossShotLeft");
        boss.ProjectilRightPrefab = Prefab("BossShotRight");
        boss.EnemyDefeatParticlesPrefab = Prefab("BossParticles");

        Run(1.4f);
        // Within 1.4 s the boss has raised the count from 0 to 2 and fired one shot to each side.
        Assert.Equal(2f, StageBossCV2Script.CanSpawnBoss);
        Assert.Single(Live("BossShotLeft"));
        Assert.Single(Live("BossShotRight"));

        Hit(boss, "Bullet");
        // A plain Bullet hit is expected to leave the boss at full HP.
        Assert.Equal(boss.MaxHP, boss.actualHP);
        // Lowering HP to PLDamage lets a single gatling hit end the fight without the test knowing
        // the boss's full HP.
        boss.actualHP = boss.PLDamage;
        Hit(boss, "BulletGatlingun");
        Run(0.1f);
        // The count falls from 2 back to 0, so the boss releases all it held.
        Assert.Equal(0f, StageBossCV2Script.CanSpawnBoss);
        Assert.Single(Live("BossParticles"));
        Assert.Equal(300f, PlayerScript.LevelExp);
        Assert.Equal(1700f, PlayerScript.LevelPoints);

        // Shots that still reach the defeated boss give no second defeat.
        Run(0.3f);
        Hit(boss, "BulletGatlingun");
        Run(0.2f);
        Assert.Equal(0f, StageBossCV2Script.CanSpawnBoss);
        Assert.Equal(300f, PlayerScript.LevelExp);
    }

    // Bonus-stage boss
    [Fact]
    public void BonusBossChasesShootsAndAtDefeatClearsTheBonusStage()
    {
        BossBonusStageV2Script.CanMove = true;
        GameStatusScript.bossBonusV2 = 0;
        StageBonusScript.StartBattle = 1;
        Player(4f);
        var boss = Enemy<BossBonusStageV2Script>(0f);
        boss.ProjectilPrefab = Prefab("BonusShot");

        Run(0.5f);
        // 1.25 units in 0.5 s is 2.5 units per second toward the player at x = 4. The first shot
        // comes between 0.5 s and 0.8 s.
        Assert.Equal(1.25f, boss.transform.position.x, 2);
        Assert.Empty(Live("BonusShot"));
        Run(0.3f);
        Assert.Single(Live("BonusShot"));

        boss.actualHP = boss.PLDamage;
        Hit(boss, "BulletGatlingun");
        Run(0.1f);
        Assert.Equal(1f, GameStatusScript.bossBonusV2);
        Assert.Equal(2800f, GameStatusScript.playerScore);
        Assert.Equal(300f, GameStatusScript.playerExperience);
        Assert.Equal(1f, PlayerScript.ClearLevel);
        Assert.Equal(1f, PlayerScript.ToEvent);
        Assert.Equal(4f, PlayerScript.PlayerMoveStages);
        Assert.Equal(2f, StageBonusScript.StartBattle);
    }

    // Slime boss and its slime shots
    [Fact]
    public void SlimeBossPatrolsFiresAndAfterItsLevelsWorthOfHitsSetsItsFlags()
    {
        GameStatusScript.bossSlimeV2 = 0;
        GameStatusScript.UnlockGalleryV2 = 0;
        Player(10f);
        var boss = Enemy<SlimeBossV2Script>(0f);
        // Three waypoints straight up, at y = 3, 6 and 9, each a bare object whose transform
        // position is set in the initializer.
        boss.moveWayPointB = new[] { 3f, 6f, 9f }.Select(y => new GameObject("Way") { transform = { position = new Vector3(0f, y, 0f) } }.transform).ToArray();
        boss.ProjectilBPrefab = Prefab("SlimeShot");

        Run(1f);
        // At 1 unit per second upward the boss is expected at y = 1 after 1 s, with one shot
        // fired.
        Assert.Equal(1f, boss.transform.position.y, 2);
        Assert.Single(Live("SlimeShot"));

        // Fourteen gatling hits 0.3 s apart are not yet a defeat at level 1; the fifteenth is.
        for (int hit = 0; hit < 14; hit++)
        {
            Hit(boss, "BulletGatlingun");
            Run(0.3f);
        }
        Assert.Equal(0f, GameStatusScript.bossSlimeV2);
        Hit(boss, "BulletGatlingun");
        Run(0.1f);
        Assert.Equal(1f, GameStatusScript.bossSlimeV2);
        Assert.Equal(1f, GameStatusScript.UnlockGalleryV2);
        Assert.Equal(1f, PlayerScript.ClearLevel);
        Assert.Equal(15f, PlayerScript.LevelExp);

        Engine.Reset();
        Player(10f);
        boss = Enemy<SlimeBossV2Script>(0f);
        // ProjectilBPrefab is left as Wire's blank placeholder this time.
        boss.moveWayPointB = new[] { 3f, 6f }.Select(y => new GameObject("Way") { transform = { position = new Vector3(0f, y, 0f) } }.transform).ToArray();
        Run(3.5f);
        // At 1 unit per second the boss reaches y = 3 by 3 s, and at 3.5 s it is expected still at
        // 3 with no errors.
        Assert.Equal(3f, boss.transform.position.y, 2);
        Assert.Empty(Engine.Errors);
    }

    // Boss A's defeat animation
    [Fact]
    public void BossADefeatAnimationSlidesLeftAndIsGoneAfterNineSeconds()
    {
        var slide = Make<BossADefeatAnimationScript>("BossADefeat");

        Run(1f);
        // Sliding 6 units in 1 s, the object still exists at 8.98 s and is gone by 9.02 s.
        Assert.Equal(-6f, slide.transform.position.x, 2);
        Run(7.98f);
        Assert.False(slide == null);
        Run(0.04f);
        Assert.True(slide == null);
    }

    // The E10 and E13 aimed shots
    [Fact]
    public void AimedShotEndsOnThePlayerBeforeItsLifetime()
    {
        Player(2f);
        ProjectilE10Script shot = Make<ProjectilE10Script>("Shot10");
        shot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        shot.transform.position = new Vector3(1f, 0f, 0f);

        // The shot starts 1 unit short of the player; it still exists at 0.2 s and has ended by
        // 0.5 s.
        Run(0.2f);
        Assert.False(shot == null);
        Run(0.3f);
        Assert.True(shot == null);
    }

    // Lobbed shot
    [Fact]
    public void LobbedShotFliesToItsTargetAndLeavesASplashZone()
    {
        new GameObject("Target") { tag = "TargetA" }.transform.position = new Vector3(3f, 3f, 0f);
        var lob = Make<BossExtraProjectilCAScript>("Lob");
        lob.ZonePrefab = Prefab<BossExtraProjectilCZoneSplashScript>("Zone").gameObject;
        // The zone spawns at the lob's own transform, so it appears wherever the lob lands.
        lob.ZoneSpawn = lob.transform;

        // The lob reaches the target's x = 3 by 0.98 s. The zone appears between 0.98 s and 1.02 s
        // at the target's height, the lob ends by 1.12 s, and the zone lasts less than 3.5 s more.
        Run(0.98f);
        Assert.Equal(3f, lob.transform.position.x, 3);
        Assert.Empty(Live("Zone"));
        Run(0.04f);
        Assert.Equal(3f, Live("Zone").Single().transform.position.y, 3);
        Run(0.1f);
        Assert.True(lob == null);
        Run(3.5f);
        Assert.Empty(Live("Zone"));
    }

    // The slime boss's rising and falling shot
    [Fact]
    public void SlimeShotRisesTwoSecondsFallsAndSplashesOnTheFloor()
    {
        Player(10f);
        var shot = Make<BossSlimeProjectilAScript>("SlimeBall");
        shot.SplashPrefab = Prefab<ProjectilBossSlimeSplashScript>("SlimeSplash").gameObject;
        shot.SpawnSplash = shot.transform;

        Run(2f);
        // The shot rises 10 units in 2 s (5 units per second) and is back at about y = 0 by 4.06
        // s. The splash appears between 4.06 s and 4.12 s and is gone within 0.5 s more.
        Assert.Equal(10f, shot.transform.position.y, 1);
        Run(2.06f);
        Assert.Equal(0f, shot.transform.position.y, 0);
        Assert.Empty(Live("SlimeSplash"));
        Run(0.06f);
        Assert.Single(Live("SlimeSplash"));
        Run(0.1f);
        Assert.True(shot == null);
        Run(0.5f);
        Assert.Empty(Live("SlimeSplash"));
    }

    [Fact]
    public void SlimeShotsFiredASecondApartEachRiseTheirOwnTwoSeconds()
    {
        Player(10f);
        Make<BossSlimeProjectilAScript>("SlimeBall");
        Run(1f);
        var second = Make<BossSlimeProjectilAScript>("SlimeBall");

        Run(1.5f);
        // 7.5 is 1.5 s at 5 units per second, so the second shot's rise is timed from its own
        // start, not from the first shot's.
        Assert.Equal(7.5f, second.transform.position.y, 1);
    }

    // N9
    [Fact]
    public void MushroomTrapFiresAGrowingShotWhenSteppedOnThenCoolsDownOneSecond()
    {
        GameObject player = Player(5f);
        var trap = Make<MushromAScript>("Mushroom");
        // The trap's Colaider field is given its own box, which is what the player steps into.
        trap.Colaider = trap.gameObject.AddComponent<BoxCollider2D>();
        trap.ProjectilPrefab = Prefab<MushromProjectilScript>("Spore").gameObject;
        Run(0.1f);

        player.transform.position = Vector3.zero;
        // A single step with the player on the trap is expected to fire one spore.
        Engine.Step();
        GameObject spore = Live("Spore").Single();
        Run(0.5f);
        // Half a second later the spore has grown to scale 1 and risen to y = 0.18.
        Assert.Equal(1f, spore.transform.localScale.x);
        Assert.Equal(0.18f, spore.transform.position.y, 3);

        // Stepping off and back on inside the cooldown fires nothing new.
        player.transform.position = new Vector3(5f, 0f, 0f);
        Engine.Step();
        player.transform.position = Vector3.zero;
        Engine.Step();
        Assert.Single(Live("Spore"));
        Run(0.5f);
        Assert.True(spore == null);

        // About 1.06 s have passed since the first spore (1 step + 0.5 s + 2 steps + 0.5 s), past
        // the one-second cooldown, so stepping on again fires a fresh spore.
        player.transform.position = new Vector3(5f, 0f, 0f);
        Engine.Step();
        player.transform.position = Vector3.zero;
        Engine.Step();
        Assert.Single(Live("Spore"));
    }

    // Rule: damage bands by player level, one table per shot tag
    [Theory]
    [InlineData(4f, "Bullet", 2f)]
    [InlineData(15f, "Bullet", 3f)]
    [InlineData(20f, "Bullet", 5f)]
    [InlineData(14f, "BulletC", 6f)]
    [InlineData(19f, "BulletD", 8f)]
    public void HitDamageFollowsThePlayerLevelsBandForEachShotTag(float level, string tag, float damage)
    {
        PlayerScript.PlayerLevel = level;
        GameObject player = Player(10f);
        var enemy = Enemy<Enemy01AScript>(0f);
        enemy.player = player.transform;
        Engine.Step();

        Hit(enemy, tag);

        // The enemy starts at 15 HP. At level 4 a Bullet costs 2, at 15 it costs 3 and at 20 it
        // costs 5; at 14 a BulletC costs 6, and at 19 a BulletD costs 8.
        Assert.Equal(15f - damage, enemy.actualHP);
    }

    // Rule: a hit starts a one-second knockback that ignores further hits
    [Fact]
    public void KnockbackIgnoresHitsForOneSecondAndStopsTheChase()
    {
        GameObject player = Player(3f);
        var enemy = Enemy<Enemy01AScript>(0f);
        enemy.player = player.transform;
        Engine.Step();

        // At level 1 a Bullet costs 2, bringing HP from 15 to 13.
        Hit(enemy, "Bullet");
        float x = enemy.transform.position.x;
        Run(0.5f);
        // Half a second into the knockback a BulletB is ignored, and the enemy has not moved
        // toward the player.
        Hit(enemy, "BulletB");
        Assert.Equal(13f, enemy.actualHP);
        Assert.Equal(x, enemy.transform.position.x);
        Run(0.5f);
        // About 1.04 s after the first hit, a BulletB counts again and costs 3, bringing HP from
        // 13 to 10.
        Hit(enemy, "BulletB");
        Assert.Equal(10f, enemy.actualHP);
    }

    // Rule: nothing moves or fires while an event holds the player
    [Fact]
    public void NothingChasesOrFiresWhileAnEventHoldsThePlayer()
    {
        PlayerScript.ToEvent = 1;
        GameObject player = Player(2f);
        var enemy = Enemy<Enemy02Script>(0f);
        enemy.player = player.transform;
        enemy.ProjectilPrefab = Prefab("Shot02");

        // With the player held by an event, the enemy stays at x = 0 for a full second and fires
        // nothing, though the player is 2 units away.
        Run(1f);
        Assert.Equal(0f, enemy.transform.position.x);
        Assert.Empty(Live("Shot02"));

        PlayerScript.ToEvent = 0;
        Engine.Step();
        // One step after release a shot is already out.
        Assert.Single(Live("Shot02"));
    }

    // Rule: the orb drops only when the defeat falls in the drop cycle's third phase (2 s to 4 s)
    [Fact]
    public void OrbDropsOnlyWhenTheDefeatFallsTwoToFourSecondsIntoTheDropCycle()
    {
        Player(10f);
        GameObject orb = Prefab("Orb");
        var early = Enemy<Enemy02Script>(0f);
        early.OrbePrefab = orb;
        early.MaxHP = 5f;
        Run(0.5f);
        // This defeat falls about 0.52 s after the enemy appears, outside the 2 s to 4 s window,
        // so no orb drops.
        Hit(early, "BulletE");
        Run(0.2f);
        Assert.True(early == null);
        Assert.Empty(Live("Orb"));

        var late = Enemy<Enemy02Script>(0f);
        late.OrbePrefab = orb;
        late.MaxHP = 5f;
        Run(2.5f);
        // This defeat falls about 2.52 s after the second enemy appears, inside the window; the
        // two defeats together give 30 experience.
        Hit(late, "BulletE");
        Run(0.2f);
        Assert.True(late == null);
        Assert.Single(Live("Orb"));
        Assert.Equal(30f, PlayerScript.PlayerExp);
    }

    // Rule: touching the player flags its contact damage type only while OnHG is 0
    [Fact]
    public void TouchingThePlayerSetsTheContactTypeOnlyWhileOnHGIsZero()
    {
        PlayerScript.OnHG = 1;
        GameObject player = Player(0.3f);
        var enemy = Enemy<Enemy02Script>(0f);
        enemy.player = player.transform;
        // The player starts in contact, but with OnHG at 1 the contact type stays 0.
        Engine.Step();
        Assert.Equal(0f, PlayerScript.cgType);

        PlayerScript.OnHG = 0;
        // Moving away for one step and then back makes the touch start anew rather than carry on,
        // and with OnHG at 0 it sets type 2.
        player.transform.position = new Vector3(10f, 0f, 0f);
        Engine.Step();
        player.transform.position = new Vector3(enemy.transform.position.x + 0.3f, 0f, 0f);
        Engine.Step();
        Assert.Equal(2f, PlayerScript.cgType);
    }
}
