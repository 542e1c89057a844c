// Stand-in for the engine: its static services (time, keyboard, application, log, physics settings,
// gizmos) done plainly for the step loop in Engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The game time of one step: 0.02 s times timeScale.</summary>
        public static float deltaTime { get; internal set; } = Engine.StepSeconds;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        X,
    }

    /// <summary>A keyboard the host presses and releases by key name ("up", "x", "space").</summary>
    public static class Input
    {
        static readonly Dictionary<string, (bool down, long step)> keys = new Dictionary<string, (bool, long)>();

        /// <summary>Holds the key down from the next step on.</summary>
        public static void Press(string key) { keys[key] = (true, Engine.StepCount + 1); }
        /// <summary>Lets the key up from the next step on.</summary>
        public static void Release(string key) { keys[key] = (false, Engine.StepCount + 1); }

        internal static void Clear() { keys.Clear(); }

        public static bool GetKey(string name) { return keys.TryGetValue(name, out var k) && k.down; }
        public static bool GetKey(KeyCode key) { return GetKey(key.ToString().ToLowerInvariant()); }
        public static bool GetKeyDown(string name) { return keys.TryGetValue(name, out var k) && k.down && k.step == Engine.StepCount; }
        public static bool GetKeyUp(string name) { return keys.TryGetValue(name, out var k) && !k.down && k.step == Engine.StepCount; }
    }

    public static class Application
    {
        /// <summary>Where the save file goes; the host may point it elsewhere (tests use a temporary folder).</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Ends the host's loop.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Physics2D
    {
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) Engine.ignoredLayers.Add(pair);
            else Engine.ignoredLayers.Remove(pair);
        }
    }

    /// <summary>Editor drawing: does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this step; see Engine.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1f;
    }
}

// Named only in the scripts' using lines: each namespace just has to exist.
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
namespace UnityEngine.Tilemaps { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
namespace UnityEngine.Audio { internal static class NamespaceMarker { } }
namespace UnityEngine.U2D { internal static class NamespaceMarker { } }
