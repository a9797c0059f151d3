// Stand-in for the Unity engine (headless, no renderer): the host loop, which the host program drives
// with Engine.Step, and the cloning, messages and coroutines that the loop runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static int building, frameCount;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Runs frames of Time.fixedDeltaTime real seconds each until the given time has passed.</summary>
        public static void Step(float seconds) {
            for (int i = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime)); i > 0; i--) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate and triggers at fixed steps of scaled time, Update, coroutines.</summary>
        public static void Frame() {
            frameCount++;
            Time.realtimeSinceStartup += Time.fixedDeltaTime;
            // Every frame lasts exactly fixedDeltaTime: scaled time for deltaTime, unscaled for
            // realtimeSinceStartup. In Unity both follow the wall clock and frames vary in length.
            // So with timeScale 1 each frame here runs exactly one FixedUpdate.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour m in Behaviours().Where(m => !m.started)) {
                m.started = true;
                Send(m, "Start");
            }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime * 0.999f; fixedTime -= Time.fixedDeltaTime) {
                foreach (MonoBehaviour m in Behaviours()) Send(m, "FixedUpdate");
                Physics.Step();
            }
            foreach (MonoBehaviour m in Behaviours()) Send(m, "Update");
            foreach (Coroutine c in routines.ToArray()) {
                if (!c.stopped && c.Ready() && !c.Advance()) c.Stop();
            }
            routines.RemoveAll(c => c.stopped);
            Input.EndFrame();
            SceneManager.EndFrame();
        }

        /// <summary>Builds in one go (as a scene loads): components wake once the build ends.</summary>
        public static void Build(Action build) {
            building++;
            try { build(); } finally { building--; }
            if (building == 0) WakeAll();
        }

        /// <summary>Forgets every object, asset, scene, key and stored preference.</summary>
        public static void Reset() {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            routines.Clear();
            Physics.overlaps.Clear();
            Resources.assets.Clear();
            SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Time.timeScale = 1;
            AudioListener.pause = false;
        }

        static IEnumerable<MonoBehaviour> Behaviours() {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(m => m.enabled && m.awoken).OrderBy(Order)
                .ToList().Where(m => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy);
        }

        static int Order(MonoBehaviour m) {
            Type t = m.GetType();
            if (!orders.TryGetValue(t, out int order)) orders[t] = order = t.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            return order;
        }

        /// <summary>Calls the named message on a behaviour if its class (or a base) declares it.</summary>
        internal static void Send(Component c, string message, params object[] args) {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method)) {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethod(message, Declared);
                methods[(type, message)] = method;
            }
            if (method == null) return;
            try {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
            } catch (TargetInvocationException e) {
                // The script's own exception is rethrown with its stack, so it leaves Frame and
                // skips the rest of that frame, unlike Unity, which logs it and carries on with
                // the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void WakeAll() {
            foreach (GameObject g in objects.ToArray().Where(g => g.activeInHierarchy))
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!m.awoken && !m.destroyed) Wake(m);
        }

        internal static void Wake(MonoBehaviour m) {
            m.awoken = true;
            Send(m, "Awake");
            if (m.enabled && !m.destroyed) Send(m, "OnEnable");
        }

        internal static void Activate(GameObject root, bool on) {
            if (building > 0) return;
            foreach (GameObject g in Tree(root).Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) {
                    if (on && !m.awoken) Wake(m);
                    else if (m.awoken && m.enabled) Send(m, on ? "OnEnable" : "OnDisable");
                }
        }

        static IEnumerable<GameObject> Tree(GameObject g) {
            return new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));
        }

        /// <summary>Copies a hierarchy; references into it, UnityEvent listeners included, point at the copy.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays) {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Build(() => {
                GameObject copy = CopyTree(source, map);
                foreach (var pair in map.ToList()) {
                    if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
                    if (!(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                }
                copy.transform.SetParent(parent, worldPositionStays);
            });
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
            GameObject copy = new GameObject(source.name + (source.transform.parent ? "" : "(Clone)"),
                source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components.Where(c => c != from)) {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in from.children) CopyTree(child.gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type) {
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map) {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map) {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array a) {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is UnityEventBase e) {
                var copy = (UnityEventBase)Activator.CreateInstance(e.GetType(), true);
                // Listeners added in code are copied too, and those whose target lies in the
                // copied hierarchy are rebound to its copy; Unity's Instantiate keeps only
                // inspector-set listeners and drops ones added with AddListener.
                foreach (Delegate d in e.listeners)
                    copy.listeners.Add(d.Target != null && map.TryGetValue(d.Target, out object target)
                        ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
                return copy;
            }
            if (!value.GetType().IsSerializable) return value;
            object result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map);
            return result;
        }

        /// <summary>As Unity's serializer does, no serialized event, class, array or string is left null.</summary>
        internal static void FillSerialized(Component c) {
            foreach (FieldInfo f in SerializedFields(c.GetType()).Where(f => f.GetValue(c) == null)) {
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, Activator.CreateInstance(t, true));
            }
        }
    }

    /// <summary>A running coroutine: waits a frame on null, scaled time on WaitForSeconds, a WWW until done.</summary>
    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        int frame;
        float until;
        WWW download;

        internal bool Stop() { return stopped = true; }

        internal bool Ready() {
            if (!owner || !owner.gameObject.activeInHierarchy) return !Stop();
            // Only null, WaitForSeconds and WWW are understood here. Any other yielded value, such
            // as a nested IEnumerator or another Coroutine, waits just one frame, unlike Unity,
            // which runs it or waits for it.
            return download != null ? download.isDone : until > 0 ? Time.time >= until : frame < Engine.frameCount;
        }

        internal bool Advance() {
            frame = Engine.frameCount;
            if (!routine.MoveNext()) return false;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            until = wait != null ? Time.time + wait.seconds : 0;
            download = routine.Current as WWW;
            return true;
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    /// <summary>
    /// Members are numbered from 0 in this order, unlike Unity's KeyCode, whose values follow
    /// character codes (A is 97), so integer casts differ; Mouse0 plus a button number gives that
    /// button here.
    /// </summary>
    public enum KeyCode {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space, Escape, Return, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Screen {
        /// <summary>
        /// A fixed 1280 by 720 that the host may overwrite, unlike Unity, where these report the
        /// actual window size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    /// <summary>Set by the host: keys and mouse buttons held (down and up last one frame), pointer, tilt, touches.</summary>
    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition, acceleration;
        public static Touch[] touches = new Touch[0];

        public static void SetKey(KeyCode key, bool pressed) {
            if (pressed ? held.Add(key) : held.Remove(key)) (pressed ? down : up).Add(key);
        }

        public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void EndFrame() {
            down.Clear();
            up.Clear();
        }

        internal static void Reset() {
            held.Clear();
            EndFrame();
            touches = new Touch[0];
            mousePosition = acceleration = Vector3.zero;
        }
    }
}
