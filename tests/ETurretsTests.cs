/*
 * Runs the E-family enemy scripts in the SceneTest scene and checks their timing, damage, rewards
 * and shared static flags. Enemy builds each enemy with a body and a box, and deactivates its
 * prefab fields. Body and Hit act as the player's shots, and Spawned counts the active objects of
 * a given name. Each test that builds an enemy or spawner first calls Player, because the rewards
 * and counts asserted here are read from static fields that outlive a single test. Timing asserts
 * bracket each event between two Run totals, such as 1.98 s and 2.02 s for a two-second interval.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// E-family turrets, spawners, training dummies and their shots.
/// </summary>
public class ETurretsTests : SceneTest
{
    /// <summary>
    /// Hides the base Player with new and zeroes the static player and field counters, so
    /// experience, score, awards and the enemy count start at zero. Calling it again mid-test
    /// clears the first award before a second one is measured.
    /// </summary>
    static new void Player(float level = 1, float toEvent = 0)
    {
        PlayerScript.PlayerLevel = level;
        PlayerScript.ToEvent = toEvent;
        PlayerScript.OnHG = 0;
        PlayerScript.PlayerExp = 0;
        PlayerScript.Score = 0;
        PlayerScript.LevelExp = 0;
        PlayerScript.LevelPoints = 0;
        StageTimeScript.NoEnemiesOnField = 0;
    }

    /// <summary>
    /// Only the tag and position are set, and the range and side asserts below depend on this x,
    /// with enemies at x 0 unless Enemy is given another.
    /// </summary>
    static GameObject PlayerAt(float x, float y = 0)
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(x, y, 0);
        return player;
    }

    /// <summary>The enemy as a scene holds it: body, box, and its prefabs kept inactive.</summary>
    static T Enemy<T>(float x = 0) where T : MonoBehaviour, new()
    {
        // The Rigidbody2D and BoxCollider2D let the shots made by Body overlap the enemy, which is
        // how Hit deals damage.
        T enemy = Make<T>(typeof(T).Name, "Enemy");
        enemy.gameObject.AddComponent<Rigidbody2D>();
        enemy.gameObject.AddComponent<BoxCollider2D>();
        enemy.transform.position = new Vector3(x, 0, 0);
        // GetFields returns public fields only. Each GameObject field ending in Prefab is
        // deactivated so the template itself never counts in Spawned, which filters on activeSelf.
        // Such a field must already hold an object, since SetActive is called without a null
        // check.
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(GameObject) && field.Name.EndsWith("Prefab")) ((GameObject)field.GetValue(enemy)).SetActive(false);
        }
        return enemy;
    }

    /// <summary>
    /// Name and tag are separate so a shot can carry a bullet tag while an obstacle stays Untagged.
    /// </summary>
    static GameObject Body(string name, string tag, Vector3 at)
    {
        var go = new GameObject(name) { tag = tag };
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.transform.position = at;
        return go;
    }

    /// <summary>A player's shot with this tag enters the target for one step, then is gone.</summary>
    static void Hit(Component target, string tag)
    {
        // Placed on the target's position so the boxes overlap on the first step.
        GameObject shot = Body(tag, tag, target.transform.position);
        // One 0.02 s step of overlap is one hit, as the HP asserts right after each call show.
        Run(0.02f);
        Object.Destroy(shot);
        // The second step lets the Destroy take effect before the caller's next assert or hit.
        Run(0.02f);
    }

    /// <summary>
    /// Matches exact name and activeSelf, so inactive templates are never counted.
    /// </summary>
    static int Spawned(string name) { return Engine.Objects.Count(o => o.name == name && o.activeSelf); }

    // Stationary turret with attack trigger.
    [Fact]
    public void TurretFiresAtAPlayerInRangeEveryTwoSecondsAndDiesWithItsRewards()
    {
        Player(level: 1);
        PlayerAt(-1.5f);
        E07A7Script turret = Enemy<E07A7Script>();

        // At x -1.5 the player is in range and on the left, so the first step fires once, pulls
        // the trigger and sets the static faceLeft.
        Run(0.02f);
        Assert.Equal(1, Spawned("ProjectilPrefab"));
        Assert.Contains("E07ATrigger", turret.animator.triggers);
        Assert.True(E07A7Script.faceLeft);
        // One shot at 1.98 s total and two at 2.02 s bracket the two-second interval.
        Run(1.96f);
        Assert.Equal(1, Spawned("ProjectilPrefab"));
        Run(0.04f);
        Assert.Equal(2, Spawned("ProjectilPrefab"));

        // A BulletC hit at level 1 takes 11.5 of 21 HP, leaving 9.5 and a bar of 9.5/21, so the
        // second hit takes it below zero.
        Hit(turret, "BulletC");
        Assert.Equal(21 - 11.5f, turret.actualHP);
        Assert.Equal(9.5f / 21, turret.EnemyHPBarr.fillAmount, 4);
        Run(0.1f);
        Hit(turret, "BulletC");
        Run(0.1f);
        // The Unity == overload makes a destroyed component compare equal to null.
        Assert.True(turret == null);
        // One defeat effect, plus one hit effect for each of the two hits. The level 1 rewards are
        // 15 experience and 12 score.
        Assert.Equal(1, Spawned("EnemyDefeatParticlesPrefab"));
        Assert.Equal(2, Spawned("HitParticlesPrefab"));
        Assert.Equal(15, PlayerScript.PlayerExp);
        Assert.Equal(12, PlayerScript.Score);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TurretIgnoresAPlayerOutOfRange()
    {
        Player();
        // faceLeft is static, so it is set true first to show the turret turns it false for a
        // player on its right.
        E07A7Script.faceLeft = true;
        // x 2.1 lies outside the range that x -1.5 fell in, so no shot comes in 3 s.
        PlayerAt(2.1f);
        Enemy<E07A7Script>();

        Run(3f);
        Assert.Equal(0, Spawned("ProjectilPrefab"));
        Assert.False(E07A7Script.faceLeft);
    }

    [Fact]
    public void NothingFiresOrSpawnsWhilePlayerScriptToEventIsSet()
    {
        // ToEvent 1 holds every script here, and the player at x 1 is in range of each, so
        // clearing it must start them all on the next step.
        Player(toEvent: 1);
        PlayerAt(1);
        Enemy<E07A7Script>();
        Enemy<E03A1Script>().MaxHP = 50;
        Enemy<E03CScript>();
        E015V2Script delayed = Enemy<E015V2Script>();
        E016ASpawnScript spawner = Make<E016ASpawnScript>("E016ASpawn");
        spawner.E016Prefab.SetActive(false);

        Run(1f);
        Assert.Equal(0, Spawned("ProjectilPrefab"));
        Assert.Equal(0, Spawned("Enemy03CBulletPrefab"));
        Assert.False(delayed.Attack);
        Assert.Equal(0, Spawned("E016Prefab"));
        // The spawner is still alive, as it only removes itself after spawning.
        Assert.True(spawner != null);

        PlayerScript.ToEvent = 0;
        Run(0.02f);
        // Two projectiles, because the E07A7 and E03A1 turrets both spawn ProjectilPrefab.
        Assert.Equal(2, Spawned("ProjectilPrefab"));
        Assert.Equal(1, Spawned("Enemy03CBulletPrefab"));
        Assert.True(delayed.Attack);
        Assert.Equal(1, Spawned("E016Prefab"));
        Assert.Empty(Engine.Errors);
    }

    // The tutorial turrets report their defeat to Stage0Script.
    [Fact]
    public void TutorialTurretTakesOnlyGatlingHitsAndSetsItsStage0FlagAtDefeat()
    {
        Player(level: 3);
        // The flag is set to 2 so that its 0 after the first step shows a reset at start, and its
        // 1 after defeat shows it is set at death.
        Stage0Script.E02AInStage = 2;
        PlayerAt(5);
        E02ATutorialScript turret = Enemy<E02ATutorialScript>();
        Run(0.02f);
        Assert.Equal(0, Stage0Script.E02AInStage);

        // A plain Bullet leaves all 32 HP, and only the Gatling hits count. At level 3 the award
        // is 18 LevelExp and 15 LevelPoints.
        Hit(turret, "Bullet");
        Assert.Equal(32, turret.actualHP);
        for (int i = 0; i < 5; i++)
        {
            Hit(turret, "BulletGatlingun");
            Run(0.1f);
        }
        Assert.True(turret == null);
        Assert.Equal(1, Stage0Script.E02AInStage);
        Assert.Equal(18, PlayerScript.LevelExp);
        Assert.Equal(15, PlayerScript.LevelPoints);

        // Level 25, the top level a player reaches, takes the higher award.
        Player(level: 25);
        E02ETutorialScript top = Enemy<E02ETutorialScript>();
        Run(0.02f);
        // Player cleared the first award, so 25 and 29 are the level 25 award alone, and one
        // Gatling hit kills this turret.
        Hit(top, "BulletGatlingun");
        Run(0.1f);
        Assert.True(top == null);
        Assert.Equal(25, PlayerScript.LevelExp);
        Assert.Equal(29, PlayerScript.LevelPoints);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LastTutorialTurretSetsE02EInStageAtDefeat()
    {
        Player(level: 25);
        // The same check as the E02A flag: 2 becomes 0 on the first step and 1 at defeat.
        Stage0Script.E02EInStage = 2;
        PlayerAt(5);
        E02ETutorialScript turret = Enemy<E02ETutorialScript>();
        Run(0.02f);
        Assert.Equal(0, Stage0Script.E02EInStage);

        Hit(turret, "BulletGatlingun");
        Run(0.1f);
        Assert.True(turret == null);
        Assert.Equal(1, Stage0Script.E02EInStage);
        Assert.Empty(Engine.Errors);
    }

    // Double-shot turret.
    [Fact]
    public void DoubleShotTurretFiresTwoShotsHalfASecondApartEveryThreeSeconds()
    {
        Player(level: 1);
        PlayerAt(2);
        E03A1Script turret = Enemy<E03A1Script>();
        turret.MaxHP = 50;
        turret.DropRecovery = 1;

        Run(0.02f);
        // The field count rises to 1 at start and drops back to 0 at defeat.
        Assert.Equal(1, StageTimeScript.NoEnemiesOnField);
        Assert.Equal(1, Spawned("ProjectilPrefab"));
        // Shots come at 0.02 s and 0.52 s, with CanMove false between them. The next pair starts
        // at 3.02 s, so 2.98 s still shows two.
        Assert.False(turret.CanMove);
        Run(0.5f);
        Assert.Equal(2, Spawned("ProjectilPrefab"));
        Assert.True(turret.CanMove);
        Run(2.46f);
        Assert.Equal(2, Spawned("ProjectilPrefab"));
        Run(0.04f);
        Assert.Equal(3, Spawned("ProjectilPrefab"));

        // Bullet then BulletB remove 50 HP. DropRecovery 1 yields one recovery drop, and the level
        // 1 award is 18 experience and 20 score.
        Hit(turret, "Bullet");
        Run(0.1f);
        Hit(turret, "BulletB");
        Run(0.1f);
        Assert.True(turret == null);
        Assert.Equal(1, Spawned("DropRecoveryPrefab"));
        Assert.Equal(18, PlayerScript.PlayerExp);
        Assert.Equal(20, PlayerScript.Score);
        Assert.Equal(0, StageTimeScript.NoEnemiesOnField);
        Assert.Empty(Engine.Errors);
    }

    // Fires only at a player on its left.
    [Theory]
    [InlineData(-1.5f, 1)]
    [InlineData(1.5f, 0)]
    public void LeftOnlyTurretFiresOnlyAtAPlayerOnItsLeft(float playerX, int shots)
    {
        Player(level: 1);
        // faceLeft is static and is reset so a value left by an earlier test has no effect.
        E06AV2Script.faceLeft = false;
        PlayerAt(playerX);
        Enemy<E06AV2Script>();

        // With the player at -1.5 the turret fires once in a second. At 1.5, on its right, it
        // never fires.
        Run(1f);
        Assert.Equal(shots, Spawned("ProjectilPrefab"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TwoLeftOnlyTurretsEachFireByTheirOwnSideAndShowAFullBar()
    {
        Player(level: 1);
        PlayerAt(0);
        E06CV2Script right = Enemy<E06CV2Script>(1.5f);
        E06CV2Script left = Enemy<E06CV2Script>(-1.5f);

        // The player at x 0 is left of the turret at 1.5 and right of the one at -1.5, so only the
        // first attacks. The other, never hit, keeps a full bar.
        Run(1f);
        Assert.True(right.Attack);
        Assert.False(left.Attack);
        Assert.Equal(1f, left.EnemyHPBarr.fillAmount);
        Assert.Empty(Engine.Errors);
    }

    // Delayed-shot turret.
    [Fact]
    public void DelayedShotTurretHoldsStillHalfASecondAndAttacksEveryThreeSeconds()
    {
        Player(level: 25);
        PlayerAt(2);
        E015V2Script turret = Enemy<E015V2Script>();

        // Attack and a half-second hold begin on the first step. At 3.0 s total Attack is off, and
        // at 3.02 s the next cycle holds it again.
        Run(0.02f);
        Assert.True(turret.Attack);
        Assert.False(turret.CanMove);
        Run(0.5f);
        Assert.True(turret.CanMove);
        Run(2.48f);
        Assert.False(turret.Attack);
        Run(0.02f);
        Assert.False(turret.CanMove);

        // At level 25 a Gatling hit takes 50.5 of 52 HP, and the second hit kills it for 18
        // LevelExp and 12 LevelPoints.
        Hit(turret, "BulletGatlingun");
        Assert.Equal(52 - 50.5f, turret.actualHP);
        Run(0.3f);
        Hit(turret, "BulletGatlingun");
        Run(0.1f);
        Assert.True(turret == null);
        Assert.Equal(18, PlayerScript.LevelExp);
        Assert.Equal(12, PlayerScript.LevelPoints);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DelayedShotTurretBEntersTheAttackCycleLikeItsSiblings()
    {
        Player(level: 1);
        PlayerAt(2);
        E015BV2Script turret = Enemy<E015BV2Script>();

        // Same opening as E015V2, at level 1: Attack and a 0.5 s hold from the first step.
        Run(0.02f);
        Assert.True(turret.Attack);
        Assert.False(turret.CanMove);
        Run(0.5f);
        Assert.True(turret.CanMove);
    }

    [Fact]
    public void DelayedShotTurretStaysIdleWithThePlayerOutOfRange()
    {
        Player(level: 1);
        // 2.6 is out of range where 2 was in, so neither Attack nor the hold begins.
        PlayerAt(2.6f);
        E015V2Script turret = Enemy<E015V2Script>();

        Run(1f);
        Assert.False(turret.Attack);
        Assert.True(turret.CanMove);
    }

    // Old turrets without HP bar.
    [Fact]
    public void OldTurretFiresEveryTwoAndAHalfSecondsAndGivesExperienceAtDefeat()
    {
        Player(level: 1);
        PlayerAt(2.9f);
        E03CScript turret = Enemy<E03CScript>();
        turret.MaxHP = 10;

        // Bullets come at 0.02 s and 2.52 s, and 2.48 s still shows one.
        Run(0.02f);
        Assert.Equal(1, Spawned("Enemy03CBulletPrefab"));
        Run(2.46f);
        Assert.Equal(1, Spawned("Enemy03CBulletPrefab"));
        Run(0.04f);
        Assert.Equal(2, Spawned("Enemy03CBulletPrefab"));

        // At level 1 BulletD takes 9 of 10 HP, so the Bullet hit ends it for 105 experience.
        Hit(turret, "BulletD");
        Assert.Equal(1, turret.actualHP);
        Hit(turret, "Bullet");
        Run(0.1f);
        Assert.True(turret == null);
        Assert.Equal(105, PlayerScript.PlayerExp);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OldTurretE06CTakesLevelBandedHitsAndGivesExperienceAtDefeat()
    {
        Player(level: 20);
        PlayerAt(5);
        E06CScript turret = Enemy<E06CScript>();
        turret.MaxHP = 15;

        Run(0.02f);
        // At level 20 BulletD takes 10 of 15 HP, leaving 5, and the Bullet hit then kills it.
        Hit(turret, "BulletD");
        Assert.Equal(5, turret.actualHP);
        Hit(turret, "Bullet");
        Run(0.1f);
        Assert.True(turret == null);
        Assert.Equal(1, Spawned("EnemyDefeatParticlesPrefab"));
        Assert.Equal(105, PlayerScript.PlayerExp);
        Assert.Empty(Engine.Errors);
    }

    // Proximity spawner.
    [Fact]
    public void SpawnerInRangeInstantiatesItsEnemyOnceAndRemovesItself()
    {
        Player();
        GameObject player = PlayerAt(5);
        E016ASpawnScript spawner = Make<E016ASpawnScript>("E016ASpawn");
        spawner.E016Prefab.SetActive(false);
        spawner.SpawnE016.position = new Vector3(4, 1, 0);

        // With the player at x 5, nothing spawns in half a second.
        Run(0.5f);
        Assert.Equal(0, Spawned("E016Prefab"));

        // At x 2.9 one step spawns E016Prefab at the SpawnE016 position. The spawner is gone 0.1 s
        // later, so the further 0.5 s brings no second spawn.
        player.transform.position = new Vector3(2.9f, 0, 0);
        Run(0.02f);
        GameObject enemy = Engine.Objects.Single(o => o.name == "E016Prefab" && o.activeSelf);
        Assert.Equal(new Vector3(4, 1, 0), enemy.transform.position);
        Run(0.1f);
        Assert.True(spawner == null);
        Run(0.5f);
        Assert.Equal(1, Spawned("E016Prefab"));
        Assert.Empty(Engine.Errors);
    }

    // Training dummies.
    [Fact]
    public void TrainingDummyTakesGatlingHitsOnItsBarAndRewardsItsDefeat()
    {
        Player(level: 25);
        PlayerAt(1);
        E04V2Script dummy = Enemy<E04V2Script>();

        // No projectile appears in a second with the player at x 1.
        Run(1f);
        Assert.Equal(0, Spawned("ProjectilPrefab"));
        // Bullet leaves all 101 HP. A level 25 Gatling hit takes 49.5, giving a bar of 51.5/101,
        // while the max text stays 101.
        Hit(dummy, "Bullet");
        Assert.Equal(101, dummy.actualHP);
        Hit(dummy, "BulletGatlingun");
        Assert.Equal(51.5f / 101, dummy.EnemyHPBarr.fillAmount, 4);
        Assert.Equal("101", dummy.EnemyMaxHPtext.text);
        Run(0.3f);
        // Three Gatling hits in all kill it for 20 LevelExp and 36 LevelPoints.
        Hit(dummy, "BulletGatlingun");
        Run(0.3f);
        Hit(dummy, "BulletGatlingun");
        Run(0.1f);
        Assert.True(dummy == null);
        Assert.Equal(20, PlayerScript.LevelExp);
        Assert.Equal(36, PlayerScript.LevelPoints);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrainingDummyTurnsToThePlayerAndRewardsItsDefeat()
    {
        Player(level: 4);
        GameObject player = PlayerAt(1);
        ETP01Script dummy = Enemy<ETP01Script>();

        Run(0.02f);
        // With the player on its right the dummy's x scale is -1. Moving the player to x -1 flips
        // it to 1 within one step.
        Assert.Equal(-1, dummy.transform.localScale.x);
        Assert.True(dummy.Attack);
        player.transform.position = new Vector3(-1, 0, 0);
        Run(0.02f);
        Assert.Equal(1, dummy.transform.localScale.x);

        // Hits repeat until the dummy is gone, at most ten, so the test does not fix how many it
        // takes. The level 4 award is 19 and 15.
        for (int i = 0; i < 10 && dummy != null; i++)
        {
            Hit(dummy, "BulletGatlingun");
            Run(0.1f);
        }
        Assert.True(dummy == null);
        Assert.Equal(19, PlayerScript.LevelExp);
        Assert.Equal(15, PlayerScript.LevelPoints);
        Assert.Empty(Engine.Errors);
    }

    // Homing shot.
    static E010ProjectilStandardScript Shot(Vector3 at)
    {
        // Tagged EnemyShot, with its 0.2 by 0.2 box size set explicitly.
        E010ProjectilStandardScript shot = Make<E010ProjectilStandardScript>("Shot", "EnemyShot");
        shot.gameObject.AddComponent<Rigidbody2D>();
        shot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        shot.transform.position = at;
        return shot;
    }

    [Fact]
    public void HomingShotFliesToWhereThePlayerStoodAndIsGoneAfterOneSecond()
    {
        GameObject player = PlayerAt(3, 0);
        E010ProjectilStandardScript shot = Shot(Vector3.zero);

        Run(0.02f);
        // The player moves after the first step, yet the shot keeps heading for (3, 0), where the
        // player stood.
        player.transform.position = new Vector3(0, 5, 0);
        Run(0.24f);
        // At 0.26 s total it is at x 1.56. By 0.76 s it sits exactly on (3, 0), without passing
        // it.
        Assert.Equal(1.56f, shot.transform.position.x, 3);
        Run(0.5f);
        Assert.Equal(new Vector3(3, 0, 0), shot.transform.position);
        // Still alive at 0.96 s and gone by 1.00 s.
        Run(0.2f);
        Assert.True(shot != null);
        Run(0.04f);
        Assert.True(shot == null);
    }

    [Theory]
    [InlineData("Player")]
    [InlineData("Fence")]
    public void HomingShotIsGoneOnThePlayerOrAFence(string tag)
    {
        PlayerAt(3, 0);
        E010ProjectilStandardScript shot = Shot(Vector3.zero);
        // An Untagged wall at x 1 does not stop the shot in its first 0.2 s.
        Body("Wall", "Untagged", new Vector3(1, 0, 0));
        Run(0.2f);
        Assert.True(shot != null);

        // A body tagged Player or Fence at x 2 ends the shot within the next 0.2 s.
        Body(tag, tag, new Vector3(2, 0, 0));
        Run(0.2f);
        Assert.True(shot == null);
    }

    // Timed effect.
    [Fact]
    public void TimedEffectIsGoneAfterAFifthOfASecond()
    {
        E01V2ProjectilScript effect = Make<E01V2ProjectilScript>("Effect");

        // Alive at 0.18 s and gone by 0.22 s, bracketing 0.2 s.
        Run(0.18f);
        Assert.True(effect != null);
        Run(0.04f);
        Assert.True(effect == null);
    }

    // Splash shot.
    [Fact]
    public void SplashShotSplashesOnceAtHalfASecondAndIsGone()
    {
        E011V3ProjectilSplash shot = Make<E011V3ProjectilSplash>("SplashShot");
        // The template is deactivated so Spawned counts only the splash the shot makes.
        shot.ProjectilSplash.SetActive(false);

        // Nothing at 0.48 s. At 0.52 s there is one splash and the shot is gone, and another half
        // second adds none.
        Run(0.48f);
        Assert.Equal(0, Spawned("ProjectilSplash"));
        Run(0.04f);
        Assert.Equal(1, Spawned("ProjectilSplash"));
        Assert.True(shot == null);
        Run(0.5f);
        Assert.Equal(1, Spawned("ProjectilSplash"));
    }

    [Theory]
    [InlineData(1f, 1)]
    [InlineData(0f, 0)]
    public void SplashShotSetToSplashOnThePlayerSplashesOnItsFirstTouchOnly(float canSpawn, int splashes)
    {
        E011V3ProjectilSplash shot = Make<E011V3ProjectilSplash>("SplashShot");
        shot.ProjectilSplash.SetActive(false);
        // The box lets the player's body touch the shot. The three steps total 0.3 s, under the
        // half second at which the shot splashes by itself.
        shot.gameObject.AddComponent<BoxCollider2D>();
        shot.CanSpawn = canSpawn;

        GameObject player = Body("Player", "Player", Vector3.zero);
        Run(0.1f);
        // The player leaves and returns. With CanSpawn 1 the count stays 1, so the second touch
        // adds nothing, and with 0 no touch splashes.
        player.transform.position = new Vector3(5, 0, 0);
        Run(0.1f);
        player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal(splashes, Spawned("ProjectilSplash"));
    }
}
