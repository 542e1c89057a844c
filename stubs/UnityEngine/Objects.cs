// Stand-in for the engine: objects, components and behaviours. The loop that drives them is Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName;

        /// <summary>
        /// A component keeps its own name in this stub; in Unity a component's name is the name of
        /// its GameObject.
        /// </summary>
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keptOnLoad = true;
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get { return active; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Activated(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Engine.Attach(this, component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed) return found;
            }
            return default(T);
        }

        /// <summary>The first active object with this tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (GameObject go in Engine.objects)
            {
                if (go.active && !go.destroyed && go.tag == tag) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public bool CompareTag(string value) { return gameObject.tag == value; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Kept apart from rotation in this stub; in Unity, eulerAngles is read from and written to
        /// rotation.
        /// </summary>
        public Vector3 eulerAngles { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.CallByName(this, methodName));
        }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal long lastStep;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Collider2D : Behaviour { }

    /// <summary>A box: size set by the host, scaled by the transform's localScale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public sealed class Rigidbody2D : Component
    {
        internal Vector2? moveTarget;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public Vector2 velocity { get; set; }

        /// <summary>Puts the body at this point at the next physics step.</summary>
        public void MovePosition(Vector2 position) { moveTarget = position; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour { }

    public class AudioClip : Object
    {
        public AudioClip() { name = "AudioClip"; }
    }

    /// <summary>Keeps the clip and whether it was played; makes no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public int playCount { get; private set; }

        public void Play() { isPlaying = true; playCount++; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Keeps each bool parameter and the triggers set; plays nothing.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }
}
