using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one world of statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: an empty world and a fresh save folder for each test, and the scene's
/// wiring of Inspector fields.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(saveFolder, true);
    }

    /// <summary>An object holding T, its unset Inspector fields given blank placeholders.</summary>
    protected static T Make<T>(string name, string tag = "Untagged") where T : MonoBehaviour, new()
    {
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        T component = go.AddComponent<T>();
        Wire(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>Gives every unset public or [SerializeField] field of an engine type a blank placeholder.</summary>
    protected static void Wire(MonoBehaviour component)
    {
        for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                if (field.GetValue(component) != null) continue;
                object blank = Blank(field.FieldType, field.Name);
                if (blank != null) field.SetValue(component, blank);
            }
        }
    }

    static object Blank(Type type, string name)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray)
        {
            Array array = Array.CreateInstance(type.GetElementType(), 1);
            object element = Blank(type.GetElementType(), name + "[0]");
            if (element != null) array.SetValue(element, 0);
            return array;
        }
        if (type.Assembly != typeof(GameObject).Assembly) return null;
        if (type == typeof(GameObject)) return new GameObject(name);
        if (type == typeof(Transform)) return new GameObject(name).transform;
        if (type == typeof(AudioClip)) return new AudioClip { name = name };
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            MethodInfo add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type);
            return add.Invoke(new GameObject(name), null);
        }
        return null;
    }

    /// <summary>The player as a scene holds it: tagged Player, with a body and a box, at (x, y).</summary>
    protected static GameObject Player(float x, float y = 0f)
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(x, y, 0f);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        return player;
    }

    /// <summary>Steps the engine loop for this much game time.</summary>
    protected static void Run(float seconds) { Engine.Run(seconds); }
}
