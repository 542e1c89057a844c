using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The E-family chasers, one representative a behaviour.</summary>
public class EChasersTests : SceneTest
{
    GameObject player;

    /// <summary>The shared statics every chaser reads, set before any object is built.</summary>
    void Statics(float level = 3f, float speedPurchased = 0f)
    {
        PlayerScript.PlayerLevel = level;
        PlayerScript.ToEvent = 0;
        PlayerScript.PlayerExp = 0;
        PlayerScript.Score = 0;
        PlayerScript.LevelExp = 0;
        PlayerScript.LevelPoints = 0;
        PlayerScript.OnHG = 0;
        PlayerScript.cgType = 0;
        GameStatusScript.EnemySpeedPurchased = speedPurchased;
        StageTimeScript.NoEnemiesOnField = 0;
    }

    /// <summary>The player tagged "Player" with its box, at x.</summary>
    new GameObject Player(float x, float y = 0f)
    {
        player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<BoxCollider2D>();
        player.transform.position = new Vector3(x, y, 0f);
        return player;
    }

    /// <summary>The enemy as a scene holds it: its body and box at the origin, its Inspector fields set.</summary>
    T Enemy<T>(float x = 0f) where T : MonoBehaviour, new()
    {
        T enemy = Make<T>(typeof(T).Name, "Enemy");
        enemy.transform.position = new Vector3(x, 0f, 0f);
        Rigidbody2D body = enemy.gameObject.AddComponent<Rigidbody2D>();
        enemy.gameObject.AddComponent<BoxCollider2D>();
        // Only enemies that declare a public rb2D field get the body wired in; for the others the
        // lookup gives null and nothing is set.
        typeof(T).GetField("rb2D")?.SetValue(enemy, body);
        return enemy;
    }

    /// <summary>A shot with this tag entering the enemy's box.</summary>
    void Shoot(MonoBehaviour enemy, string tag)
    {
        var shot = new GameObject("Shot") { tag = tag };
        shot.AddComponent<BoxCollider2D>();
        shot.transform.position = enemy.transform.position;
        // The first step lets the overlap register. The shot is then removed and a second step
        // runs, so each call counts as exactly one entry.
        Engine.Step();
        Object.Destroy(shot);
        Engine.Step();
    }

    /// <summary>Copies made of the placeholder prefab named so (the placeholder itself left out).</summary>
    static int Copies(string prefab) { return Engine.Objects.Count(o => o.name == prefab) - 1; }

    // The standard chaser-shooter.
    [Fact]
    public void StandardChaserChasesInRangeAndFiresTwiceACooldown()
    {
        Statics();
        Player(10f);
        E011BV3Script enemy = Enemy<E011BV3Script>();

        // At x 10 the player is out of range, so the chaser neither moves nor fires.
        Run(0.5f);
        Assert.Equal(0f, enemy.transform.position.x);

        player.transform.position = new Vector3(5f, 0f, 0f);
        Run(0.5f);
        // Moving about 1 unit in 0.5 s gives a chase speed near 2 units/s.
        Assert.InRange(enemy.transform.position.x, 0.9f, 1.1f);
        Assert.Equal(0, Copies("ProjectilPrefab"));

        // Two shots come 0.5 s apart. The chaser then stands at its stopped x for the 2 s cooldown
        // before the third shot.
        Run(0.62f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        float stopped = enemy.transform.position.x;
        Run(0.5f);
        Assert.Equal(2, Copies("ProjectilPrefab"));
        Run(2f);
        Assert.Equal(stopped, enemy.transform.position.x);
        Assert.Equal(2, Copies("ProjectilPrefab"));
        Run(0.5f);
        Assert.Equal(3, Copies("ProjectilPrefab"));
        Assert.Empty(Engine.Errors);
    }

    // Each chaser keeps its own attack and knockback state.
    [Fact]
    public void StandardChasersFireAndTakeHitsEachOnItsOwn()
    {
        Statics(level: 3f);
        Player(2f);
        E011BV3Script first = Enemy<E011BV3Script>();
        E011BV3Script second = Enemy<E011BV3Script>(4f);

        Run(0.04f);
        // Both enemies hold a placeholder, hence the minus two; each fired once.
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "ProjectilPrefab") - 2);

        Shoot(first, "Bullet");
        Shoot(second, "Bullet");
        // One Bullet each, 22 - 6.5 = 15.5 at level 3: the hits do not share state.
        Assert.Equal(15.5f, first.actualHP);
        Assert.Equal(15.5f, second.actualHP);
    }

    // Damage by level and tag, the bar, and death with particles, orb and reward.
    [Fact]
    public void StandardChaserLosesLevelScaledHpShowsItAndDiesWithItsDropAndReward()
    {
        Statics(level: 3f);
        Player(20f);
        E011BV3Script enemy = Enemy<E011BV3Script>();
        Run(0.04f);

        Shoot(enemy, "Bullet");
        Assert.Equal(15.5f, enemy.actualHP);
        // At level 3 MaxHP is 22, so the bar reads 15.5 / 22 to four places.
        Assert.Equal(15.5f / 22f, enemy.EnemyHPBarr.fillAmount, 4);
        Assert.Equal("22", enemy.EnemyMaxHPtext.text);
        Assert.Equal(1, enemy.audioSource.playCount);
        Assert.Equal(1, Copies("HitParticlesPrefab"));

        Run(2.5f);
        Shoot(enemy, "Grenade");
        Run(0.1f);
        Assert.True(enemy == null);
        Assert.Equal(1, Copies("EnemyDefeatParticlesPrefab"));
        Assert.Equal(1, Copies("OrbePrefab"));
        // The level 3 reward is 35 experience and 22 score.
        Assert.Equal(35f, PlayerScript.PlayerExp);
        Assert.Equal(22f, PlayerScript.Score);
    }

    [Fact]
    public void EachShotTagTakesItsOwnDamage()
    {
        string[] tags = { "Bullet", "BulletB", "BulletC", "BulletD", "BulletE", "Grenade", "Splash", "BulletGatlingun" };
        // At level 10 MaxHP is 64, so each entry is 64 minus the HP left after one hit of that
        // tag.
        float[] damage = { 20.5f, 22.5f, 23.5f, 25.5f, 26.5f, 26f, 15f, 20.5f };
        for (int t = 0; t < tags.Length; t++)
        {
            Engine.Reset();
            Statics(level: 10f);
            Player(20f);
            E011BV3Script enemy = Enemy<E011BV3Script>();
            Run(0.04f);
            Shoot(enemy, tags[t]);
            Assert.Equal(64f - damage[t], enemy.actualHP);
        }
    }

    [Fact]
    public void KnockbackGatesAHitFor0_1sAndAGatlingHitFor0_3s()
    {
        Statics(level: 3f);
        Player(20f);
        E011BV3Script enemy = Enemy<E011BV3Script>();
        Run(0.04f);

        Shoot(enemy, "Bullet");
        // Lands inside the 0.1 s knockback of the first hit and is dropped.
        Shoot(enemy, "Bullet");
        Assert.Equal(15.5f, enemy.actualHP);

        Run(0.1f);
        // Only 0.1 s has passed, short of the 0.3 s a gatling hit needs, so it is dropped. The
        // plain bullet after it lands, taking 15.5 to 9.
        Shoot(enemy, "BulletGatlingun");
        Assert.Equal(15.5f, enemy.actualHP);
        Shoot(enemy, "Bullet");
        Assert.Equal(9f, enemy.actualHP);

        Run(0.3f);
        Shoot(enemy, "BulletGatlingun");
        Assert.Equal(2.5f, enemy.actualHP);
    }

    [Fact]
    public void NoChaseOrFireWhileThePlayerIsInAnEvent()
    {
        Statics();
        PlayerScript.ToEvent = 1;
        Player(2f);
        E011BV3Script enemy = Enemy<E011BV3Script>();

        Run(1f);
        Assert.Equal(0f, enemy.transform.position.x);
        Assert.Equal(0, Copies("ProjectilPrefab"));

        PlayerScript.ToEvent = 0;
        Run(0.1f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
    }

    [Fact]
    public void TheEnemySpeedPurchaseSlowsTheChaseByOne()
    {
        Statics(speedPurchased: 1f);
        Player(6f);
        E011BV3Script enemy = Enemy<E011BV3Script>();

        Run(1f);
        // A purchase of 1 brings the speed from about 2 down to about 1 unit/s.
        Assert.InRange(enemy.transform.position.x, 0.96f, 1.01f);
    }

    // E1, V2 style: MaxHP set for the levels that are multiples of 5 only; the counting copies.
    [Fact]
    public void V2ChaserRescalesMaxHpOnlyAtMultiplesOfFiveLevels()
    {
        Statics(level: 5f);
        Player(20f);
        E011AEV2Script atFive = Enemy<E011AEV2Script>();
        Run(0.04f);
        Assert.Equal(45f, atFive.actualHP);

        Engine.Reset();
        Statics(level: 4f);
        Player(20f);
        E011AEV2Script atFour = Enemy<E011AEV2Script>();
        Run(0.04f);
        // At level 4 MaxHP is not rescaled, so the HP stays at 7.
        Assert.Equal(7f, atFour.actualHP);
    }

    [Fact]
    public void CountingChaserCountsItselfOnTheFieldUntilDefeated()
    {
        Statics(level: 5f);
        Player(20f);
        E011AAV2Script enemy = Enemy<E011AAV2Script>();
        Run(0.04f);
        Assert.Equal(1f, StageTimeScript.NoEnemiesOnField);

        enemy.actualHP = 1f;
        Shoot(enemy, "Bullet");
        Run(0.1f);
        Assert.True(enemy == null);
        Assert.Equal(0f, StageTimeScript.NoEnemiesOnField);
        // The level 5 reward here is 15 level experience and 12 level points.
        Assert.Equal(15f, PlayerScript.LevelExp);
        Assert.Equal(12f, PlayerScript.LevelPoints);
    }

    // Chases while its 2 s cooldown runs, fires one shot with the attack trigger.
    [Fact]
    public void AttackTriggerChaserFiresOneShotEvery2sAndKeepsChasing()
    {
        Statics();
        Player(3f);
        E012KV3Script enemy = Enemy<E012KV3Script>();

        Run(0.6f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        Assert.Equal(new[] { "E07ATrigger" }, enemy.animator.triggers);
        float x = enemy.transform.position.x;
        Run(1f);
        Assert.True(enemy.transform.position.x > x);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        Run(1.1f);
        Assert.Equal(2, Copies("ProjectilPrefab"));
    }

    // Walks to a point 1 left of the player, stands 0.5 s to fire once, shows its HP.
    [Fact]
    public void StopAndShootWalkerStandsToFireAndShowsLevelScaledHp()
    {
        Statics(level: 5f);
        Player(4f);
        E014CV3Script enemy = Enemy<E014CV3Script>();

        Run(0.7f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        Assert.False(enemy.animator.GetBool("E014CMove"));
        float x = enemy.transform.position.x;
        Run(0.3f);
        Assert.Equal(x, enemy.transform.position.x);
        Run(1f);
        // The chaser stops at 3, one unit left of the player at 4, and does not fire again.
        Assert.InRange(enemy.transform.position.x, 2.99f, 3.01f);
        Assert.Equal(1, Copies("ProjectilPrefab"));

        Shoot(enemy, "Bullet");
        // At level 5 MaxHP is 72 and one Bullet takes 10.5.
        Assert.Equal(72f - 10.5f, enemy.actualHP);
        Assert.Equal(61.5f / 72f, enemy.EnemyHPBarr.fillAmount, 4);
    }

    [Fact]
    public void CountingStopAndShootWalkerFiresThenWalksAndCountsItself()
    {
        Statics();
        Player(2f);
        E013V3AScript enemy = Enemy<E013V3AScript>();

        Run(0.3f);
        Assert.Equal(1f, StageTimeScript.NoEnemiesOnField);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        Run(1f);
        // With the player at 2, the walker stops at 1.
        Assert.InRange(enemy.transform.position.x, 0.99f, 1.01f);
    }

    [Fact]
    public void CountingStopAndShootWalkerWalksUpToAPlayerBeyondItsAttackRange()
    {
        Statics();
        Player(4f);
        E013V3AScript enemy = Enemy<E013V3AScript>();

        Run(0.5f);
        // With the player at 4, beyond its attack range, it walks about 1.25 in 0.5 s before the
        // first shot.
        Assert.InRange(enemy.transform.position.x, 1.2f, 1.3f);
        Assert.Equal(0, Copies("ProjectilPrefab"));
        Run(0.2f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
    }

    [Fact]
    public void OldWalkerTakesLevelBandDamageWithoutABar()
    {
        Statics(level: 3f);
        Player(20f);
        E014CScript enemy = Enemy<E014CScript>();
        Run(0.04f);
        Shoot(enemy, "Bullet");
        Assert.Equal(174f, enemy.actualHP);

        Engine.Reset();
        Statics(level: 20f);
        Player(20f);
        enemy = Enemy<E014CScript>();
        Run(0.04f);
        Shoot(enemy, "Bullet");
        // The same Bullet leaves 174 at level 3 but 172 at level 20, so the damage follows the
        // level band.
        Assert.Equal(172f, enemy.actualHP);
    }

    // Chases, turning its four-direction animation toward the player, and fires twice.
    [Fact]
    public void FourDirectionChaserFacesItsMoveAndFiresTwice()
    {
        Statics();
        Player(-3f);
        E010V3FScript enemy = Enemy<E010V3FScript>();

        Run(0.1f);
        Assert.True(enemy.animator.GetBool("MoveLeft"));
        Assert.False(enemy.animator.GetBool("MoveUp"));
        Run(0.5f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        Run(0.5f);
        Assert.Equal(2, Copies("ProjectilPrefab"));

        // The player is placed straight above the chaser, so the up animation must win over the
        // left one.
        player.transform.position = new Vector3(enemy.transform.position.x, 4f, 0f);
        Run(0.04f);
        Assert.True(enemy.animator.GetBool("MoveUp"));
        Assert.False(enemy.animator.GetBool("MoveLeft"));
    }

    [Fact]
    public void SlimeChasesFiresAndKeepsItsSmallScale()
    {
        Statics();
        Player(-4f);
        ESlimeBEV3Script enemy = Enemy<ESlimeBEV3Script>();

        Run(1f);
        Assert.Equal(new Vector3(0.35f, 0.35f, 1f), enemy.transform.localScale);
        Assert.Equal(1, Copies("ProjectilPrefab"));
    }

    [Fact]
    public void E023ChaserCountsItselfAndTurnsDownToAPlayerBelow()
    {
        Statics();
        Player(0f, -4f);
        E023AV3Script enemy = Enemy<E023AV3Script>();

        Run(0.1f);
        Assert.Equal(1f, StageTimeScript.NoEnemiesOnField);
        Assert.True(enemy.animator.GetBool("MoveDown"));
        Assert.True(enemy.transform.position.y < 0f);
    }

    // The old chaser, damage by level band, no bar.
    [Fact]
    public void OldChaserChasesFiresAndTakesLevelBandDamage()
    {
        Statics(level: 15f);
        Player(5f);
        E02CScript enemy = Enemy<E02CScript>();

        Run(1.1f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        Run(0.5f);
        Assert.Equal(2, Copies("ProjectilPrefab"));
        Shoot(enemy, "Bullet");
        Assert.Equal(173f, enemy.actualHP);
        // A "Player" tag touching the enemy sets cgType to 1.
        Shoot(enemy, "Player");
        Assert.Equal(1f, PlayerScript.cgType);

        // The three shots of a BulletD volley land in one step: one defeat, one reward.
        enemy.actualHP = 1f;
        for (int n = 0; n < 3; n++)
        {
            var shot = new GameObject("Shot") { tag = "BulletD" };
            shot.AddComponent<BoxCollider2D>();
            shot.transform.position = enemy.transform.position;
        }
        Run(0.2f);
        Assert.True(enemy == null);
        Assert.Equal(135f, PlayerScript.PlayerExp);
    }

    // The zone chaser: gatling hits only, HP by level band, its zone flag.
    [Fact]
    public void ZoneChaserTakesGatlingHitsAndFlagsThePlayerBetweenItsZonePoints()
    {
        Statics(level: 3f);
        Player(20f);
        E0131V2Script enemy = Enemy<E0131V2Script>();
        enemy.ZonePointA.position = new Vector3(19f, 0f, 0f);
        enemy.ZonePointB.position = new Vector3(-30f, 0f, 0f);
        Run(0.04f);
        Assert.True(enemy.NextAttack);

        Shoot(enemy, "Bullet");
        Assert.Equal(106f, enemy.actualHP);
        // 0.3 s clears the gate, so the gatling hit takes 6.5 (106 to 99.5).
        Run(0.3f);
        Shoot(enemy, "BulletGatlingun");
        Assert.Equal(99.5f, enemy.actualHP);

        player.transform.position = new Vector3(3f, 0f, 0f);
        Run(0.3f);
        Assert.False(enemy.NextAttack);
        Assert.Equal(1, Copies("ProjectilPrefab"));
    }

    [Fact]
    public void ZoneChaserCopyStartsWithFullHp()
    {
        Statics(level: 3f);
        Player(20f);
        E0132V2Script enemy = Enemy<E0132V2Script>();
        Run(0.04f);
        Shoot(enemy, "BulletGatlingun");
        Run(0.2f);
        Assert.True(enemy != null);
        // One gatling hit takes 6.5 off full HP.
        Assert.Equal(enemy.MaxHP - 6.5f, enemy.actualHP);
    }

    // The melee chaser closes in and fires nothing.
    [Fact]
    public void MeleeChaserClosesInWithoutFiring()
    {
        Statics(level: 5f);
        Player(4f);
        E01V3FScript enemy = Enemy<E01V3FScript>();

        Run(2f);
        Assert.Empty(Engine.Errors);
        // The melee chaser ends within 0.1 of the player at 4.
        Assert.InRange(enemy.transform.position.x, 3.9f, 4.01f);
        Assert.Equal(0, Copies("ProjectilPrefab"));
    }

    // One shot from the main muzzle, then one from each side muzzle 0.5 s later.
    [Fact]
    public void TwoMuzzleChaserFiresFromBothSideMuzzles()
    {
        Statics();
        Player(2f);
        E021GV3Script enemy = Enemy<E021GV3Script>();
        enemy.ProjectilSpawnA.position = new Vector3(0f, 1f, 0f);
        enemy.ProjectilSpawnB.position = new Vector3(0f, -1f, 0f);

        Run(0.1f);
        Assert.Equal(1, Copies("ProjectilPrefab"));
        Run(0.5f);
        var shots = Engine.Objects.Where(o => o.name == "ProjectilPrefab").Select(o => o.transform.position.y).ToList();
        // Four copies: the placeholder, the main shot and one shot from each side muzzle, found at
        // y 1 and -1.
        Assert.Equal(4, shots.Count);
        Assert.Contains(1f, shots);
        Assert.Contains(-1f, shots);
    }

    // Walks left whatever the player does, halts in events, gone after 25 s.
    [Fact]
    public void RammerWalksLeftUntilItExpires()
    {
        Statics();
        Player(10f);
        E016AScript enemy = Enemy<E016AScript>();

        Run(1f);
        // It moves about 5 units left in 1 s, even though the player is at +10.
        Assert.InRange(enemy.transform.position.x, -5.01f, -4.9f);
        PlayerScript.ToEvent = 1;
        float x = enemy.transform.position.x;
        Run(1f);
        Assert.Equal(x, enemy.transform.position.x);
        // 1 + 1 + 23.1 s passes the 25 s lifetime. Expiring gives no level experience.
        Run(23.1f);
        Assert.True(enemy == null);
        Assert.Equal(0f, PlayerScript.LevelExp);
    }

    // The old melee copies start their drop cycle, so an orb drops at 2.
    [Fact]
    public void OldMeleeChaserDropsAnOrbWhenItsDropCycleIsAt2()
    {
        Statics(level: 3f);
        Player(20f);
        E01AScript early = Enemy<E01AScript>();
        // With MaxHP 1, one Bullet defeats it. Only the timing decides the drop: no orb at 0.5 s,
        // one orb after 2.5 s.
        early.MaxHP = 1f;
        Run(0.5f);
        Shoot(early, "Bullet");
        Run(0.1f);
        Assert.True(early == null);
        Assert.Equal(0, Copies("OrbePrefab"));

        Engine.Reset();
        Statics(level: 3f);
        Player(20f);
        E01AScript late = Enemy<E01AScript>();
        late.MaxHP = 1f;
        Run(2.5f);
        Shoot(late, "Bullet");
        Run(0.1f);
        Assert.True(late == null);
        Assert.Equal(1, Copies("OrbePrefab"));
        Assert.Equal(20f, PlayerScript.PlayerExp);
    }

    // The mended copies: a stop-and-shoot copy starts with a full bar, a chaser copy fires in range.
    [Fact]
    public void StopAndShootCopyShowsAFullBarAtSpawn()
    {
        Statics(level: 5f);
        Player(20f);
        E014CV3DScript enemy = Enemy<E014CV3DScript>();
        Run(0.1f);
        // At spawn the bar reads full (1).
        Assert.Equal(1f, enemy.EnemyHPBarr.fillAmount);
    }
}
