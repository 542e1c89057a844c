using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Players A, B and C with their shots, pickups and shared values (jobs P1 to P4).</summary>
public class PlayersTests : SceneTest
{
    /// <summary>An object with a body, a box, a sound source and T wired to them; left inactive for a prefab.</summary>
    static T Body<T>(string name, string tag, bool active = true) where T : MonoBehaviour, new()
    {
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        var parts = new Component[] { go.AddComponent<Rigidbody2D>(), go.AddComponent<BoxCollider2D>(), go.AddComponent<AudioSource>() };
        T script = go.AddComponent<T>();
        foreach (var field in typeof(T).GetFields())
        {
            var part = parts.FirstOrDefault(p => field.FieldType.IsInstanceOfType(p));
            if (part != null && field.GetValue(script) == null) field.SetValue(script, part);
        }
        Wire(script);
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

    static int Count(string name) { return Engine.Objects.Count(o => o.name == name && o.activeSelf); }

    static void Statics(int player)
    {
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
    }

    static PlayerAScript PlayerA()
    {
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
    public void PlayerAFiresOnlyTheChosenTypeWhileItHasAmmo()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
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
    public void HitCostsHpThenArmourAndTheNextHitWaitsForTheKnockBack()
    {
        Statics(1);
        PlayerAScript a = PlayerA();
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
    }

    [Fact]
    public void ReleasingTheAimRestartsTheSpeeds()
    {
        Statics(2);
        PlayerBScript b = PlayerB();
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
    public void PlayerCThrowsAGrenadeThatSplashesOnAnEnemyAndTheRoundReloads()
    {
        Statics(3);
        PlayerCScript c = PlayerC();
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
    }

    [Fact]
    public void PlayerCLevelClearPassesTheStageTotalsIntoScore()
    {
        Statics(3);
        GameStatusScript.playerScore = 50;
        PlayerC();
        Run(0.02f);
        GameStatusScript.ClearLevelScore = 30;
        GameStatusScript.ClearLevelExp = 12;
        Tagged("LevelClear");
        Run(0.04f);
        Assert.Equal(80, PlayerScript.Score);
        Assert.Equal(12, PlayerScript.PlayerExp);
        Assert.Equal(80, GameStatusScript.playerScore);
        Assert.True(PlayerScript.ClearedLevel);
    }

    [Fact]
    public void PlayerScriptMirrorsTheSelectedPlayersPurchasedLevel()
    {
        Statics(3);
        GameStatusScript.PlayerALevelPurchased = 4;
        GameStatusScript.PlayerCLevelPurchased = 2;
        PlayerCScript c = PlayerC();
        Run(0.06f);
        Assert.Equal(15, PlayerScript.PlayerLevel);
        Assert.Equal(15, GameStatusScript.playerLevel);
        Assert.Equal("15", c.actualLevelText.text);
    }
}
