using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs E1–E9: the E-family chasers, one representative a behaviour.</summary>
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
        GameStatusScript.EnemySpeedPurchased = speedPurchased;
        StageTimeScript.NoEnemiesOnField = 0;
    }

    /// <summary>The player tagged "Player" with its box, at x.</summary>
    GameObject Player(float x, float y = 0f)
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
        typeof(T).GetField("rb2D")?.SetValue(enemy, body);
        return enemy;
    }

    /// <summary>A shot with this tag entering the enemy's box.</summary>
    void Shoot(MonoBehaviour enemy, string tag)
    {
        var shot = new GameObject("Shot") { tag = tag };
        shot.AddComponent<BoxCollider2D>();
        shot.transform.position = enemy.transform.position;
        Engine.Step();
        Object.Destroy(shot);
        Engine.Step();
    }

    /// <summary>Copies made of the placeholder prefab named so (the placeholder itself left out).</summary>
    static int Copies(string prefab) { return Engine.Objects.Count(o => o.name == prefab) - 1; }

    static float F(object enemy, string field)
    {
        return (float)enemy.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(enemy);
    }

    // E1: the standard chaser-shooter.
    [Fact]
    public void StandardChaserChasesInRangeAndFiresTwiceACooldown()
    {
        Statics();
        Player(10f);
        E011BV3Script enemy = Enemy<E011BV3Script>();

        Run(0.5f);
        Assert.Equal(0f, enemy.transform.position.x);

        player.transform.position = new Vector3(5f, 0f, 0f);
        Run(0.5f);
        Assert.InRange(enemy.transform.position.x, 0.9f, 1.1f);
        Assert.Equal(0, Copies("ProjectilPrefab"));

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
}
