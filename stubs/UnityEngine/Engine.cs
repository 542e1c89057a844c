// Stand-in for the engine: the step loop that plays the engine's part for a host (the start or a
// test). It calls the scripts' messages, runs Invoke timers and coroutines, moves bodies, sends the
// box triggers, destroys objects and loads scenes. Nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float StepSeconds = 0.02f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double due)> timedDestroys = new List<(Object, double)>();
        static readonly HashSet<Object> destroyQueue = new HashSet<Object>();
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static string sceneToLoad;

        /// <summary>Steps run since the last Reset.</summary>
        public static long StepCount { get; private set; }
        /// <summary>Game time in seconds (scaled by Time.timeScale).</summary>
        public static double GameTime { get; private set; }
        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every exception a message threw, in order.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Told the name of each scene as it loads.</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>The live objects, active or not.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        /// <summary>Empties the world: objects, timers, keys, time and scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Remove(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            timedDestroys.Clear();
            destroyQueue.Clear();
            contacts.Clear();
            ignoredLayers.Clear();
            Input.Clear();
            Errors.Clear();
            sceneToLoad = null;
            ActiveScene = "";
            StepCount = 0;
            GameTime = 0;
            QuitRequested = false;
            Time.timeScale = 1f;
            Application.targetFrameRate = -1;
        }

        /// <summary>Runs steps for this much game time, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            long steps = (long)Math.Round(seconds / StepSeconds);
            for (long i = 0; i < steps && !QuitRequested; i++) Step();
        }

        /// <summary>Runs steps until the condition holds; false when it did not within maxSteps.</summary>
        public static bool RunUntil(Func<bool> condition, int maxSteps)
        {
            for (int i = 0; i < maxSteps && !QuitRequested; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>One fixed step of 0.02 s.</summary>
        public static void Step()
        {
            StepCount++;
            // Every message in a step sees this one deltaTime, and Update runs once per fixed
            // step; in Unity, Update runs once per rendered frame with that frame's own time,
            // independently of FixedUpdate.
            Time.deltaTime = StepSeconds * Time.timeScale;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken && !mb.started && mb.enabled && Live(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate");
                Physics();
            }

            Broadcast("Update");

            GameTime += Time.deltaTime;
            RunTimers();
            RunCoroutines();

            Broadcast("LateUpdate");

            foreach (Object target in destroyQueue.ToList()) Remove(target);
            destroyQueue.Clear();

            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject go in objects.ToList())
                {
                    if (!go.keptOnLoad) Remove(go);
                }
                ActiveScene = scene;
                SceneLoaded?.Invoke(scene);
            }
        }

        internal static void LoadScene(string name) { sceneToLoad = name; }

        static bool Live(Component c) { return !c.destroyed && !c.gameObject.destroyed && c.gameObject.activeSelf; }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabled && Live(mb)) Send(mb, message);
            }
        }

        static MethodInfo Find(Type type, string name, Type parameter)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(Members | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name &&
                    (parameter == null ? m.GetParameters().Length == 0 :
                     m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == parameter));
            }
            methods[(type, name)] = found;
            return found;
        }

        static object Send(MonoBehaviour mb, string message, object argument = null)
        {
            MethodInfo method = Find(mb.GetType(), message, argument == null ? null : typeof(Collider2D));
            if (method == null) return null;
            try
            {
                return method.Invoke(mb, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                LogError(e.InnerException);
                return null;
            }
        }

        internal static void LogError(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        internal static object CallByName(MonoBehaviour mb, string method)
        {
            if (Find(mb.GetType(), method, null) == null)
            {
                Console.WriteLine("Trying to call method " + mb.GetType().Name + "." + method + ": it does not exist");
                return null;
            }
            return Send(mb, method);
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.gameObject = go;
            go.components.Add(component);
            if (go.activeSelf && component is MonoBehaviour mb) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        internal static void Activated(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Awake(mb);
        }

        /// <summary>A new active copy of the original's object, its fields pointing at the copy's own parts.</summary>
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate takes a GameObject or a component");
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.components.Clear();
            var map = new Dictionary<Object, Object> { { source, copy } };
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                for (Type t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    // Copies every instance field, private ones included, whereas Unity's
                    // Instantiate copies only serialized fields.
                    foreach (FieldInfo field in t.GetFields(Members | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(map[c], CopyValue(field.GetValue(c), map));
                    }
                }
            }
            typeof(GameObject).GetProperty("transform").GetBackingField().SetValue(copy, map[source.transform]);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (MonoBehaviour mb in copy.components.OfType<MonoBehaviour>().ToList()) Awake(mb);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static FieldInfo GetBackingField(this PropertyInfo property)
        {
            return property.DeclaringType.GetField("<" + property.Name + ">k__BackingField", Members);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array array)
            {
                Array clone = (Array)array.Clone();
                for (int i = 0; i < clone.Length; i++) clone.SetValue(CopyValue(clone.GetValue(i), map), i);
                return clone;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().Namespace == "System.Collections.Generic")
            {
                return Activator.CreateInstance(value.GetType(), value);
            }
            return value;
        }

        internal static void Destroy(Object target, float t)
        {
            if (ReferenceEquals(target, null) || target.destroyed) return;
            if (t > 0f) timedDestroys.Add((target, GameTime + t));
            else destroyQueue.Add(target);
        }

        static void Remove(Object target)
        {
            if (target.destroyed) return;
            target.destroyed = true;
            if (target is GameObject go)
            {
                foreach (Component c in go.components) c.destroyed = true;
                objects.Remove(go);
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            if (routine != null && Advance(coroutine)) coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>Runs the routine to its next yield; false when it has ended.</summary>
        static bool Advance(Coroutine coroutine)
        {
            coroutine.lastStep = StepCount;
            try
            {
                if (!coroutine.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                LogError(e);
                return false;
            }
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? GameTime + wait.seconds : -1;
            return true;
        }

        internal static void StopCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(c => c.owner == (object)owner); }

        internal static void StopCoroutine(Coroutine coroutine) { coroutines.Remove(coroutine); }

        internal static void Invoke(MonoBehaviour owner, string method, float time) { invokes.Add((owner, method, GameTime + time)); }

        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Exists(i => i.owner == (object)owner && i.method == method); }

        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == (object)owner && i.method == method); }

        static bool Due(double due) { return GameTime >= due - 1e-6; }

        static void RunTimers()
        {
            foreach (var invoke in invokes.ToList())
            {
                if (invoke.owner.destroyed || invoke.owner.gameObject.destroyed) invokes.Remove(invoke);
                else if (invoke.owner.gameObject.activeSelf && Due(invoke.due))
                {
                    invokes.Remove(invoke);
                    CallByName(invoke.owner, invoke.method);
                }
            }
            foreach (var timed in timedDestroys.ToList())
            {
                if (Due(timed.due))
                {
                    timedDestroys.Remove(timed);
                    if (!timed.target.destroyed) destroyQueue.Add(timed.target);
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutines.Contains(coroutine)) continue;
                if (!Live(coroutine.owner)) coroutines.Remove(coroutine);
                else if (coroutine.lastStep < StepCount && (coroutine.resumeAt < 0 || Due(coroutine.resumeAt)))
                {
                    if (!Advance(coroutine)) coroutines.Remove(coroutine);
                }
            }
        }

        static Rect Bounds(BoxCollider2D box)
        {
            // Boxes are built from position, scale and size only, so rotation never turns them,
            // unlike Unity's BoxCollider2D.
            Vector3 p = box.transform.position, s = box.transform.localScale;
            float w = box.size.x * Math.Abs(s.x), h = box.size.y * Math.Abs(s.y);
            return new Rect(p.x - w / 2, p.y - h / 2, p.x + w / 2, p.y + h / 2);
        }

        struct Rect
        {
            public float left, bottom, right, top;
            public Rect(float l, float b, float r, float t) { left = l; bottom = b; right = r; top = t; }
            public bool Overlaps(Rect o) { return left < o.right && o.left < right && bottom < o.top && o.bottom < top; }
        }

        /// <summary>Moves the bodies, then sends enter, stay and exit for overlapping boxes.</summary>
        static void Physics()
        {
            foreach (Rigidbody2D body in objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<Rigidbody2D>().ToList())
            {
                if (body.moveTarget.HasValue) body.position = body.moveTarget.Value;
                else body.position = new Vector2(body.position.x + body.velocity.x * Time.deltaTime, body.position.y + body.velocity.y * Time.deltaTime);
                body.moveTarget = null;
            }

            List<BoxCollider2D> boxes = objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<BoxCollider2D>().Where(b => b.enabled).ToList();
            var touching = new Dictionary<(int, int), (Collider2D a, Collider2D b)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (ignoredLayers.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)))) continue;
                    // Any overlap sends trigger messages, with no check that either box is a
                    // trigger; Unity sends OnTriggerEnter2D and its kin only when at least one
                    // collider in the pair is a trigger.
                    if (Bounds(a).Overlaps(Bounds(b))) touching[(Math.Min(a.id, b.id), Math.Max(a.id, b.id))] = (a, b);
                }
            }
            foreach (var pair in contacts.ToList())
            {
                if (!touching.ContainsKey(pair.Key))
                {
                    contacts.Remove(pair.Key);
                    Trigger("OnTriggerExit2D", pair.Value.a, pair.Value.b);
                }
            }
            foreach (var pair in touching)
            {
                bool stay = contacts.ContainsKey(pair.Key);
                contacts[pair.Key] = pair.Value;
                Trigger(stay ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair.Value.a, pair.Value.b);
            }
        }

        static void Trigger(string message, Collider2D a, Collider2D b)
        {
            Tell(a.gameObject, message, b);
            Tell(b.gameObject, message, a);
        }

        static void Tell(GameObject go, string message, Collider2D other)
        {
            if (go.destroyed || !go.activeSelf) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed) Send(mb, message, other);
            }
        }
    }
}
