/*
 * Builds player scripts A, B and C with their shot prefabs from bare objects. It checks movement,
 * firing, ammunition, damage, pickups and rewards by driving keys and simulated time. Results are
 * read from positions, labels and the statics on PlayerScript, the per-player scripts and
 * GameStatusScript. Body fills a script's physics, collider and sound fields before the script
 * starts, Tagged places tagged colliders for it to touch, and Count tallies active objects by
 * name. Statics puts the shared values back to a known state and selects the player, since they
 * carry over between tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Players A, B and C with their shots, pickups and shared values.</summary>
public class PlayersTests : SceneTest
{
    /// <summary>An object with a body, a box, a sound source and T wired to them; left inactive for a prefab.</summary>
    static T Body<T>(string name, string tag, bool active = true) where T : MonoBehaviour, new()
    {
        // The object is switched off before any component is added, so T's start-up code runs only
        // after its fields are filled in.
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        var parts = new Component[] { go.AddComponent<Rigidbody2D>(), go.AddComponent<BoxCollider2D>(), go.AddComponent<AudioSource>() };
        T script = go.AddComponent<T>();
        // Each public field that is still null gets the first part its type accepts. A Rigidbody2D
        // field gets the body, a Collider2D field gets the box and an AudioSource field gets the
        // source; fields that already hold a value are kept.
        foreach (var field in typeof(T).GetFields())
        {
            var part = parts.FirstOrDefault(p => field.FieldType.IsInstanceOfType(p));
            if (part != null && field.GetValue(script) == null) field.SetValue(script, part);
        }
        Wire(script);
        // Passing false for active leaves the object off, so it can serve as a prefab or be
        // changed further before it starts.
        if (active) go.SetActive(true);
        return script;
    }

    static GameObject Tagged(string tag, float x = 0, float y = 0)
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<BoxCollider2D>();
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Counts only active objects, so inactive prefabs with the same name are left out.
    /// </summary>
    static int Count(string name) { return Engine.Objects.Count(o => o.name == name && o.activeSelf); }

    static void Statics(int player)
    {
        // Zeroes the purchases, levels, scores, ammunition and player flags these tests read,
        // because the statics outlive each test. MoveStages 2 and speedLv5 3 are the fixed
        // starting values the tests rely on.
        GameStatusScript.NewGame = 0;
        GameStatusScript.PlayerSelected = player;
        GameStatusScript.ShieldPurchased = 0;
        GameStatusScript.ItemISelected = 0;
        GameStatusScript.PlayerALevelPurchased = 0;
        GameStatusScript.PlayerBLevelPurchased = 0;
        GameStatusScript.PlayerCLevelPurchased = 0;
        GameStatusScript.PlayerSpeedPurchased = 0;
        GameStatusScript.MoveStages = 2;
        GameStatusScript.ClearLevelScore = 0;
        GameStatusScript.ClearLevelExp = 0;
        GameStatusScript.playerScore = 0;
        GameStatusScript.playerExperience = 0;
        PlayerScript.ToEvent = 0;
        PlayerScript.ClearLevel = 0;
        PlayerScript.boxArmor = 0;
        PlayerAScript.SetMunition = 0;
        PlayerAScript.Bullet = 0;
        PlayerAScript.ShieldActive = 0;
        PlayerBScript.Bullet = 0;
        PlayerBScript.ShieldActive = 0;
        PlayerCScript.Bullet = 0;
        PlayerCScript.ShieldActive = 0;
        PlayerCScript.speedLv5 = 3f;
        PlayerCScript.Costume = 0;
    }

    static PlayerAScript PlayerA()
    {
        // The shot prefabs and MaxMunitionActive are set while the player is still off. The player
        // is then switched on, and a PlayerScript is made alongside it.
        var a = Body<PlayerAScript>("PlayerA", "Player", false);
        a.bulletPrefab = Body<BulletScript>("Bullet", "Bullet", false).gameObject;
        a.bulletBPrefab = Body<BulletBScript>("BulletB", "BulletB", false).gameObject;
        a.MaxMunitionActive = 300;
        a.gameObject.SetActive(true);
        Make<PlayerScript>("PlayerScript");
        return a;
    }

    static PlayerBScript PlayerB()
    {
        var b = Body<PlayerBScript>("PlayerB", "Player", false);
        b.bulletPrefab = Body<BulletGatlingunScript>("Gatling", "BulletGatlingun", false).gameObject;
        b.gameObject.SetActive(true);
        Make<PlayerScript>("PlayerScript");
        return b;
    }

    static PlayerCScript PlayerC()
    {
        var c = Body<PlayerCScript>("PlayerC", "Player", false);
        // The grenade prefab carries its own splash prefab, so a thrown grenade can make a splash.
        var grenade = Body<GrenadeScript>("Grenade", "Grenade", false);
        grenade.SplashPrefab = Body<GrenadeSplashScript>("Splash", "Splash", false).gameObject;
        c.bulletPrefab = grenade.gameObject;
        c.gameObject.SetActive(true);
        Make<PlayerScript>("PlayerScript");
        return c;
    }

    [Fact]
    public void PlayerAMovesWithTheArrowsAndFiresAShotThatFliesItsWay()
    {
        Statics(1);
        PlayerAScript a = PlayerA();

        // One second of left gives x near -5, about 5 units a second. Holding z for 0.1 s puts one
        // shot in flight to the left and MunitionText reads 519. A second later no shot remains
        // and no error has been logged.
        Input.Press("left");
        Run(1f);
        Assert.InRange(a.transform.position.x, -5.1f, -4.9f);
        Input.Release("left");
        Input.Press("z");
        Run(0.1f);

        GameObject shot = Engine.Objects.Single(o => o.name == "Bullet" && o.activeSelf);
        Assert.True(shot.transform.position.x < -1f);
        Assert.Equal("519", a.MunitionText.text);
        Input.Release("z");
        Run(1f);
        Assert.Equal(0, Count("Bullet"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayersSlowInAZoneAndPlayerAHalvesOnTheDiagonal()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
        // Left and up together for 1 s gives about -2.5 and 2.5, half of 5 on each axis. A Zone06
        // under the player then cuts the next second's left move to about 1.1 units. Player B
        // covers only 1 to 1.3 units in a second inside one.
        Input.Press("left");
        Input.Press("up");
        Run(1f);
        Assert.InRange(a.transform.position.x, -2.6f, -2.4f);
        Assert.InRange(a.transform.position.y, 2.4f, 2.6f);
        Input.Release("up");
        Tagged("Zone06", a.transform.position.x, a.transform.position.y);
        Run(1f);
        Assert.InRange(a.transform.position.x, -3.7f, -3.5f);

        Engine.Reset();
        Statics(2);
        PlayerBScript b = PlayerB();
        Tagged("Zone06");
        Input.Press("left");
        Run(1f);
        Assert.InRange(b.transform.position.x, -1.3f, -1f);
    }

    [Fact]
    public void PlayerAFiresOnlyTheChosenTypeWhileItHasAmmo()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
        // c sets SetMunition to 1, and z then fires nothing until a MunitionType3Script crate at
        // the player is collected. Within 0.6 s the crate is gone, one BulletB is flying and
        // MunitionB reads 19.
        Input.Press("c");
        Run(0.1f);
        Assert.Equal(1, PlayerAScript.SetMunition);

        Input.Press("z");
        Run(0.1f);
        Assert.Equal(0, Count("BulletB") + Count("Bullet"));

        var crate = Tagged("MunitionType");
        crate.AddComponent<MunitionType3Script>();
        Run(0.6f);
        Assert.Equal(1, Count("BulletB"));
        Assert.Equal(0, Count("MunitionType"));
        Assert.Equal(19, PlayerAScript.MunitionB);
    }

    [Fact]
    public void AHitCostsHpAndArmourMoreHpWithoutArmourAndTheNextWaitsForTheKnockBack()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
        // A touching Enemy leaves HP at 310 and armour at 86. Leaving and coming back within 0.2 s
        // costs nothing during the knock-back. After 1 s away, with armour at 0, the next touch
        // takes HP from 310 to 290.
        GameObject enemy = Tagged("Enemy");
        Run(0.04f);
        Assert.Equal(310, a.playerHP);
        Assert.Equal(86, a.playerActualArmor);

        enemy.transform.position = new Vector3(5, 0, 0);
        Run(0.1f);
        enemy.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal(310, a.playerHP);

        enemy.transform.position = new Vector3(5, 0, 0);
        Run(1f);
        a.playerActualArmor = 0;
        enemy.transform.position = Vector3.zero;
        Run(0.04f);
        Assert.Equal(290, a.playerHP);
    }

    [Fact]
    public void DamageFallsWithTheLevelBand()
    {
        Statics(1);
        // PlayerALevelPurchased 4 gives PlayerLevel 25, and an EProjectil hit then leaves HP at
        // 314 and armour at 88.
        GameStatusScript.PlayerALevelPurchased = 4;
        PlayerAScript a = PlayerA();
        Tagged("EProjectil");
        Run(0.04f);
        Assert.Equal(25, PlayerAScript.PlayerLevel);
        Assert.Equal(314, a.playerHP);
        Assert.Equal(88, a.playerActualArmor);
    }

    [Fact]
    public void DefeatShowsTheRetryTextAndXLoadsTheMainMenu()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
        Run(0.02f);
        // At 10 HP, one BossEnemy touch defeats player A. TextRetry shows within 3 s, and X then
        // loads MainMenu.
        a.playerHP = 10;
        Tagged("BossEnemy");
        Run(0.04f);
        Assert.True(PlayerScript.Defeated);
        Assert.False(a.TextRetry.activeSelf);

        Run(3f);
        Assert.True(a.TextRetry.activeSelf);
        Input.Press("x");
        Run(0.04f);
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }

    [Fact]
    public void AnEnemyDefeatedByPlayerAShotsShowsItsRewardAndCarriesItOn()
    {
        Statics(1);
        // Shots held for 6 s destroy the E013 placed 3 units away. Its reward lifts score from 100
        // to 122 and experience from 0 to 18, and both labels and the GameStatusScript totals
        // match.
        GameStatusScript.playerScore = 100;
        PlayerAScript a = PlayerA();
        var enemy = Body<E013V3Script>("E013", "Enemy", false);
        enemy.transform.position = new Vector3(3, 0, 0);
        enemy.gameObject.SetActive(true);

        Input.Press("z");
        Run(6f);

        Assert.True(enemy == null);
        Assert.Equal("122", a.ScoreText.text);
        Assert.Equal("18", a.ExperienceText.text);
        Assert.Equal(122, GameStatusScript.playerScore);
        Assert.Equal(18, GameStatusScript.playerExperience);
    }

    [Fact]
    public void TheResourcesBoxOpensOnXTypesItsTextAndGivesArmour()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
        // The box is given player A's transform, and the Enemy hit brings armour to 86 first. X
        // gives 10 armour once (96) and sets ToEvent. Armor is typed within 0.3 s and cleared 1.6
        // s later with ToEvent back to 0, and armour is still 96.
        var box = Make<ResourcesBoxScript>("Box");
        box.player = a.transform;
        box.lines = new[] { "Armor" };
        Tagged("Enemy");
        Run(0.04f);
        Assert.Equal(86, a.playerActualArmor);

        Input.Press("x");
        Run(0.04f);
        Assert.Equal(96, a.playerActualArmor);
        Assert.Equal(1, PlayerScript.ToEvent);
        Run(0.3f);
        Assert.Equal("Armor", box.zoneText.text);
        Run(1.6f);
        Assert.Equal("", box.zoneText.text);
        Assert.Equal(0, PlayerScript.ToEvent);
        Assert.Equal(96, a.playerActualArmor);
    }

    [Fact]
    public void PlayerBFiresTheGatlingOnlyWhileAimingAndReloadsFromTheStock()
    {
        Statics(2);
        PlayerBScript b = PlayerB();
        // z alone fires nothing. With c held to aim, 0.3 s of fire makes 2 or 3 Gatling shots
        // flying right, each taking one round from the 300-round magazine. Holding s for 1.2 s
        // refills the magazine to 300 from the 2000 stock, which drops by the number of shots
        // fired.
        Input.Press("z");
        Run(0.2f);
        Assert.Equal(0, Count("Gatling"));

        Input.Press("c");
        Run(0.3f);
        Input.Release("z");
        Run(0.1f);
        int shots = Count("Gatling");
        Assert.InRange(shots, 2, 3);
        Assert.Equal(300 - shots, PlayerBScript.MunitionActive);
        Assert.True(Engine.Objects.First(o => o.name == "Gatling" && o.activeSelf).transform.position.x > 2f);

        Input.Press("s");
        Run(1.2f);
        Assert.Equal(300, PlayerBScript.MunitionActive);
        Assert.Equal(2000 - shots, b.StageMunitionfloat);
        Assert.Equal((2000 - shots).ToString(), b.StageMunitionText.text);

        Input.Release("s");
        Input.Press("z");
        Run(0.3f);
        Input.Release("z");
        // With the stock emptied, a reload leaves the partly spent magazine and the stock as they
        // are.
        b.StageMunitionfloat = 0;
        float magazine = PlayerBScript.MunitionActive;
        Input.Press("s");
        Run(1.2f);
        Assert.True(magazine < 300);
        Assert.Equal(magazine, PlayerBScript.MunitionActive);
        Assert.Equal(0, b.StageMunitionfloat);
    }

    [Fact]
    public void ReleasingTheAimRestartsTheSpeeds()
    {
        Statics(2);
        PlayerBScript b = PlayerB();
        // playerSpeed is lowered to 1 and aim is held briefly. 1.9 s after release it is still 1,
        // and by 2.1 s it is back to 5. Player C's speed also returns after release, carrying it
        // about 3.5 units to the right in a second.
        b.playerSpeed = 1;
        Input.Press("c");
        Run(0.1f);
        Input.Release("c");
        Run(1.9f);
        Assert.Equal(1, b.playerSpeed);
        Run(0.2f);
        Assert.Equal(5, b.playerSpeed);

        Engine.Reset();
        Statics(3);
        PlayerCScript c = PlayerC();
        Input.Press("c");
        Run(0.1f);
        Input.Release("c");
        Run(2.1f);
        Input.Press("right");
        Run(1f);
        Assert.InRange(c.transform.position.x, 3.4f, 3.6f);
    }

    [Fact]
    public void PlayerCThrowsAGrenadeThatSplashesOnAnEnemyAndACartridgeAddsToTheStock()
    {
        Statics(3);
        PlayerCScript c = PlayerC();
        // An Enemy 4 units to the right is in the grenade's path. The first throw leaves
        // StageMunition at 224 and MunitionActive at 1. The grenade splashes by 0.5 s, grenade and
        // splash are gone by 0.9 s, and the next throw by 1.2 s brings the stock to 223. A
        // Cartdridge3Script pickup then adds 50, giving 273.
        Tagged("Enemy", 4, 0);
        Input.Press("z");
        Run(0.3f);
        Assert.Equal(1, Count("Grenade"));
        Assert.Equal(224, PlayerCScript.StageMunition);
        Assert.Equal(1, PlayerCScript.MunitionActive);

        Run(0.2f);
        Assert.Equal(1, Count("Splash"));
        Run(0.4f);
        Assert.Equal(0, Count("Grenade") + Count("Splash"));
        Run(0.3f);
        Assert.Equal(1, Count("Grenade"));
        Assert.Equal(223, PlayerCScript.StageMunition);

        Tagged("Cartdridge").AddComponent<Cartdridge3Script>();
        Run(0.04f);
        Assert.Equal(273, PlayerCScript.StageMunition);
    }

    [Fact]
    public void PlayerCLevelClearPassesTheStageTotalsIntoScore()
    {
        Statics(3);
        // Score 50 plus ClearLevelScore 30 gives 80 on both PlayerScript and GameStatusScript, and
        // ClearLevelExp 12 becomes PlayerExp. ClearedLevel is set within 0.5 s of touching
        // LevelClear.
        GameStatusScript.playerScore = 50;
        GameStatusScript.ClearLevelScore = 30;
        GameStatusScript.ClearLevelExp = 12;
        PlayerC();
        Run(0.02f);
        Tagged("LevelClear");
        Run(0.5f);
        Assert.Equal(80, PlayerScript.Score);
        Assert.Equal(12, PlayerScript.PlayerExp);
        Assert.Equal(80, GameStatusScript.playerScore);
        Assert.True(PlayerScript.ClearedLevel);
    }

    [Fact]
    public void PlayerCInCostumeTakesTheNextHitAfterTheKnockBack()
    {
        Statics(3);
        // With Costume 1, the first touch still costs HP. After 1.1 s away, a second touch costs
        // more.
        PlayerCScript.Costume = 1;
        PlayerCScript c = PlayerC();
        GameObject enemy = Tagged("Enemy");
        Run(0.04f);
        float hp = c.playerHP;
        Assert.True(hp < c.playermaxHP);

        enemy.transform.position = new Vector3(5, 0, 0);
        Run(1.1f);
        enemy.transform.position = Vector3.zero;
        Run(0.04f);
        Assert.True(c.playerHP < hp);
    }

    [Fact]
    public void PlayerScriptMirrorsTheSelectedPlayersPurchasedLevel()
    {
        Statics(3);
        // Only the selected player's level counts. With player C selected, PlayerCLevelPurchased 2
        // gives 15 on PlayerScript, GameStatusScript and the label, and A's level 4 is ignored.
        GameStatusScript.PlayerALevelPurchased = 4;
        GameStatusScript.PlayerCLevelPurchased = 2;
        PlayerCScript c = PlayerC();
        Run(0.06f);
        Assert.Equal(15, PlayerScript.PlayerLevel);
        Assert.Equal(15, GameStatusScript.playerLevel);
        Assert.Equal("15", c.actualLevelText.text);
    }

    [Fact]
    public void ShotsFlyTheFacingWayAndGoOnAnEnemyOrAFence()
    {
        // The facing flags are static, so they are set before the shots exist. In 0.1 s the D2
        // shot, with A facing up, moves to about (-0.7, 0.6). The Gatling shot, with B facing
        // down, moves 2.5 units down and is turned to 270 degrees.
        PlayerAScript.faceLeft = false;
        PlayerAScript.faceRight = false;
        PlayerAScript.faceUp = true;
        PlayerBScript.faceLeft = false;
        PlayerBScript.faceRight = false;
        PlayerBScript.faceUp = false;
        PlayerBScript.faceDown = true;
        var spread = Body<BulletD2Script>("D2", "BulletD");
        var gatling = Body<BulletGatlingunScript>("Gatling", "BulletGatlingun");
        gatling.transform.position = new Vector3(10, 0, 0);
        Run(0.1f);
        Assert.InRange(spread.transform.position.x, -0.71f, -0.69f);
        Assert.InRange(spread.transform.position.y, 0.59f, 0.61f);
        Assert.InRange(gatling.transform.position.y, -2.51f, -2.49f);
        Assert.Equal(270, gatling.transform.eulerAngles.z);

        // An Enemy is placed on the D2 shot and a Fence on the Gatling shot. The Gatling shot is
        // gone after one 0.02 s run, while the D2 shot lasts that long and is gone 0.1 s later.
        Tagged("Enemy", -0.7f, 0.6f);
        Tagged("Fence", 10, -2.5f);
        Run(0.02f);
        Assert.True(gatling == null);
        Assert.False(spread == null);
        Run(0.1f);
        Assert.True(spread == null);
    }

    [Fact]
    public void TheFollowCameraStartsSnappingAndKeepsWithinItsLimits()
    {
        // With changeObjetive 1, a target at (5, 4) puts the camera near x 8 and at y 3 after 0.02
        // s. A target at (20, -20) is held to the maxCamPos x and the minCamPos y, giving (10,
        // -10, 0).
        CameraFollowController.changeObjetive = 1;
        var camera = Make<CameraFollowController>("Camera");
        camera.minCamPos = new Vector2(-10, -10);
        camera.maxCamPos = new Vector2(10, 10);
        camera.camFollow.transform.position = new Vector3(5, 4, 0);
        Run(0.02f);
        Assert.InRange(camera.transform.position.x, 7.99f, 8.01f);
        Assert.Equal(3, camera.transform.position.y);
        camera.camFollow.transform.position = new Vector3(20, -20, 0);
        Run(0.02f);
        Assert.Equal(new Vector3(10, -10, 0), camera.transform.position);
    }

    [Fact]
    public void MShowsTheMiniMapAndVHidesItWithTheMarkerOnThePlayer()
    {
        // The minimap camera sits on the player at z -10 and the marker 150 units below it, so a
        // player at (2, 3) gives (2, 3, -10) and (2, -147, 0). M shows the map at once; V hides it
        // within 0.24 s and leaves ReadMap at 0.
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(2, 3, 0);
        var map = Make<CameraMiniMapScript>("MiniMapCamera");
        map.follow = player.transform;
        var marker = Make<PlayerInMiniMapScript>("Marker");
        marker.player = player.transform;
        Run(0.02f);
        Assert.False(map.miniMap.activeSelf);
        Assert.Equal(new Vector3(2, 3, -10), map.transform.position);
        Assert.Equal(new Vector3(2, -147, 0), marker.transform.position);

        Input.Press("m");
        Run(0.04f);
        Assert.True(map.miniMap.activeSelf);
        Input.Release("m");
        Input.Press("v");
        Run(0.24f);
        Assert.False(map.miniMap.activeSelf);
        Assert.Equal(0, CameraMiniMapScript.ReadMap);
    }

    [Fact]
    public void ThePlayerEnteringTheClearLevelTriggerClearsTheLevel()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
        Run(0.02f);
        // Touching a ClearLevelAScript object sets ClearLevel and ClearedLevel, after which
        // pressing right leaves player A at x = 0.
        Tagged("Untagged").AddComponent<ClearLevelAScript>();
        Run(0.04f);
        Assert.Equal(1, PlayerScript.ClearLevel);
        Assert.True(PlayerScript.ClearedLevel);
        Input.Press("right");
        Run(0.5f);
        Assert.Equal(0, a.transform.position.x);
    }

    [Fact]
    public void PickupsVanishOnThePlayerAndGiveTheirReward()
    {
        Statics(1);
        // Every pickup is placed on the player at once. ArmorRecovery is gone within 0.04 s and
        // the rest, with their colliders, by 0.14 s. The totals are experience 20, score 25, level
        // points 20, HP 100 to 125, armour 50 to 60 and Munition 570.
        PlayerScript.LevelPoints = 0;
        PlayerAScript a = PlayerA();
        Run(0.02f);
        a.playerHP = 100;
        a.playerActualArmor = 50;
        Tagged("OrbeExp").AddComponent<OrbeExp3Script>();
        Tagged("OrbeScore").AddComponent<OrbeScore3Script>();
        Tagged("OrbeRecovery").AddComponent<OrbeRecovery3Script>();
        Tagged("Cartdridge").AddComponent<Cartdridge3Script>();
        Tagged("ArmorRecovery").AddComponent<ArmorRecoveryScript>();
        Wire(Tagged("Orbe").AddComponent<DestroyOrbe>());
        Wire(Tagged("Recovery").AddComponent<OrbeRecoveryScript>());
        Run(0.04f);
        Assert.Equal(0, Count("ArmorRecovery"));
        Run(0.1f);
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<BoxCollider2D>() != null && o.tag != "Player" && o.activeSelf);
        Assert.Equal("20", a.ExperienceText.text);
        Assert.Equal("25", a.ScoreText.text);
        Assert.Equal("20", a.LevelScoreText.text);
        Assert.Equal(125, a.playerHP);
        Assert.Equal(60, a.playerActualArmor);
        Assert.Equal(570, PlayerAScript.Munition);
    }

    [Fact]
    public void TheShieldFollowsThePlayerHalvesDamageAndEndsAfter120Seconds()
    {
        Statics(1);
        // ShieldPurchased and ItemISelected make player A spawn a shield at SpawnShield (x = 3).
        // The shield closes on the player, sitting between x 1 and 2.9 after 0.06 s and at x 0 0.1
        // s later. With the EnemyAttack at the origin, HP reads 310. After 120 s the shield is
        // gone and ShieldActive is 0.
        GameStatusScript.ShieldPurchased = 1;
        GameStatusScript.ItemISelected = 1;
        var shield = Make<Shield3Script>("Shield");
        shield.gameObject.SetActive(false);
        var a = Body<PlayerAScript>("PlayerA", "Player", false);
        a.ShieldPrefab = shield.gameObject;
        a.MaxMunitionActive = 300;
        a.SpawnShield.position = new Vector3(3, 0, 0);
        a.gameObject.SetActive(true);
        Tagged("EnemyAttack");
        Run(0.06f);
        GameObject copy = Engine.Objects.Single(o => o.name == "Shield" && o.activeSelf);
        Assert.InRange(copy.transform.position.x, 1f, 2.9f);
        Run(0.1f);
        Assert.Equal(0, copy.transform.position.x);
        Assert.Equal(310, a.playerHP);

        Run(120f);
        Assert.Equal(0, Count("Shield"));
        Assert.Equal(0, PlayerAScript.ShieldActive);
    }

    [Fact]
    public void ZonesSpawnOrbsEveryTwentySecondsAndPlayTheirSound()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
        var orb = new GameObject("OrbeExp");
        orb.SetActive(false);
        // ExpZone3Script drops one orb within 0.02 s and a second one after another 20 s. Moving
        // the RecoveryZone onto the player plays its sound once and lifts HP from 100 to 320.
        var zone = Make<ExpZone3Script>("ExpZone");
        zone.OrbeExpPrefab = orb;
        var recovery = Tagged("RecoveryZone", 5, 0);
        var sound = recovery.AddComponent<RecoveryZoneScript>();
        Wire(sound);
        Run(0.02f);
        Assert.Equal(1, Count("OrbeExp"));
        a.playerHP = 100;
        recovery.transform.position = Vector3.zero;
        Run(0.04f);
        Assert.Equal(1, sound.audioSource.playCount);
        Assert.Equal(320, a.playerHP);
        Run(20f);
        Assert.Equal(2, Count("OrbeExp"));
    }

    [Fact]
    public void EffectsRemoveThemselvesAndTheFrameRateIsLimited()
    {
        // The impact effect removes itself between 0.48 and 0.52 s, and FPSLimitScript sets the
        // target frame rate to 60.
        Make<DestroyImpactParticles>("Impact");
        Make<FPSLimitScript>("FPS");
        Run(0.48f);
        Assert.Equal(1, Count("Impact"));
        Run(0.04f);
        Assert.Equal(0, Count("Impact"));
        Assert.Equal(60, Application.targetFrameRate);
    }
}
