// Stand-in for Unity's player loop (Time, Input, coroutines, messages), with a small host API that is not Unity's:
// the example and the tests build a scene, run frames, tap, press keys and reset through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Action> later = new List<Action>();
        internal static bool loading;
        static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised by Reset: every stand-in drops its static state and events.</summary>
        public static event Action Resetting;

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Builds a scene: objects made in build awake together afterwards, as a loaded scene does.</summary>
        public static void Load(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray().Where(g => g.activeInHierarchy))
                foreach (Component c in go.components.ToArray())
                    Wake(c);
        }

        /// <summary>One frame: callbacks due, Start, Update, due Invokes and coroutines; then Time moves on.</summary>
        public static void Frame()
        {
            frame++;
            List<Action> due = later;
            later = new List<Action>();
            due.ForEach(a => a());
            foreach (MonoBehaviour b in Live())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Live())
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                    Send(b, "Update");
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToArray())
                if (invokes.Remove(i) && !i.target.destroyed)
                    Send(i.target, i.method);
            foreach (Coroutine r in routines.ToArray())
                if (routines.Contains(r) && r.frame < frame && r.Ready())
                    Step(r);
            Input.down = false;
            Input.key = null;
            Time.unscaledTime += 1f / 60;
            Time.deltaTime = Time.timeScale / 60;
            Time.time += Time.deltaTime;
        }

        /// <summary>Runs frames for that many seconds of real time (60 frames a second).</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0 && !QuitRequested; i--)
                Frame();
        }

        /// <summary>A touch at a screen point, seen in the next frame.</summary>
        public static void Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down = true;
        }

        /// <summary>A key press, seen in the next frame.</summary>
        public static void Key(KeyCode key) => Input.key = key;

        /// <summary>Destroys every object as a closing player does (OnDestroy runs).</summary>
        public static void Unload()
        {
            foreach (GameObject go in objects.ToArray().Where(g => g.transform.parent == null))
                Object.Destroy(go);
        }

        /// <summary>Drops all objects, time, input, in-memory prefs and every stand-in's static state.</summary>
        public static void Reset(string dataPath)
        {
            objects.ForEach(g => { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); });
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            later.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Input.down = false;
            Input.key = null;
            QuitRequested = false;
            Application.persistentDataPath = dataPath;
            PlayerPrefs.values = null;
            Debug.unityLogger.logEnabled = true;
            Handheld.vibrations = 0;
            Resetting?.Invoke();
        }

        internal static void Later(Action action) => later.Add(action);

        static MonoBehaviour[] Live() => objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed)
                Send(c, "OnEnable");
        }

        internal static void Activate(GameObject go, bool on)
        {
            if (loading)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (on)
                    Wake(c);
                else if (c.awoken && c is Behaviour b && b.enabled)
                {
                    Send(c, "OnDisable");
                    routines.RemoveAll(r => r.owner == c);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf)
                    Activate(t.gameObject, on);
        }

        internal static void Forget(Component c)
        {
            invokes.RemoveAll(i => i.target == (object)c);
            routines.RemoveAll(r => r.owner == (object)c);
        }

        internal static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, message)] = m;
            }
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static Coroutine Step(Coroutine r)
        {
            r.frame = frame;
            routines.Remove(r);
            if (r.routine.MoveNext())
            {
                r.wait = r.routine.Current;
                r.until = Time.time + (r.wait is WaitForSeconds w ? w.seconds : 0);
                routines.Add(r);
            }
            return r;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;

        internal bool Ready() => wait is CustomYieldInstruction c ? !c.keepWaiting : Time.time >= until;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public static class Time
    {
        /// <summary>
        /// Time here is plain fields moved only by Host.Frame, and fixedTime just returns time,
        /// unlike Unity, where fixedTime advances in fixedDeltaTime steps.
        /// </summary>
        public static float time, deltaTime, unscaledTime, timeScale = 1, fixedDeltaTime = 0.02f;
        public static float fixedTime => time;
    }

    /// <summary>
    /// Only None and Escape exist in this stub, unlike Unity's full KeyCode set.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static bool down;
        internal static KeyCode? key;
        public static Vector3 mousePosition;

        /// <summary>
        /// Only button 0 can report a press in this stub, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetKeyDown(KeyCode k) => key == k;
    }
}
