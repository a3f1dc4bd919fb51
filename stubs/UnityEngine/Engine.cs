// Stand-in for the Unity engine, the host that loads this game's scripts; it is not rebuilt here.
// The frame loop, scenes by build index, time, input and saved settings. No rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call { public MonoBehaviour owner; public string method; public double at; public float every; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static List<Call> invokes = new List<Call>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static double time;
        static int frame;
        static HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.Root().prefab && g.activeInHierarchy);

        // Runs one frame that took this much real time.
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            var live = Live().SelectMany(g => g.components).ToList();
            // Awake and Start both wait for the first frame in which the component is live,
            // whereas Unity calls Awake as soon as an active object is loaded or instantiated.
            foreach (var c in live.Where(awoken.Add))
                Send(c, "Awake");
            foreach (var c in live.Where(started.Add))
                if (Send(c, "Start") is IEnumerator routine)
                    Step(new Coroutine { owner = (MonoBehaviour)c, routine = routine });
            foreach (var c in live)
                Send(c, "Update");
            while (invokes.Where(i => i.at <= time).MinBy(i => i.at) is Call call)
            {
                invokes.Remove(call);
                if (call.every > 0)
                {
                    call.at += call.every;
                    invokes.Add(call);
                }
                Send(call.owner, call.method);
            }
            foreach (var r in routines.ToList())
                if (r.frame < frame && (r.routine.Current is Coroutine inner ? inner.done : time >= r.wake))
                    Step(r);
            foreach (var c in live)
                Send(c, "LateUpdate");
            // Only one key can be down here, and only for one frame, whereas Unity tracks each key
            // separately.
            Input.down = KeyCode.None;
            foreach (var g in doomed.ToList())
                g.transform.SetParent(null);
            Kill(doomed.SelectMany(g => g.Tree()).ToList());
            doomed.Clear();
            if (Application.next is int level)
            {
                Application.next = null;
                Kill(objects.ToList());
                Application.loadedLevel = level;
                SceneManagement.SceneManager.scenes[level]();
            }
        }

        /// <summary>
        /// Removed objects get no OnDisable or OnDestroy message, which Unity would send.
        /// </summary>
        static void Kill(List<GameObject> gone)
        {
            foreach (var g in gone)
            {
                objects.Remove(g);
                foreach (var o in g.components.Prepend<Object>(g))
                    o.dead = true;
            }
            invokes.RemoveAll(c => c.owner.dead);
            routines.RemoveAll(r => r.owner.dead);
        }

        // Messages are found by name, private methods too.
        internal static object Send(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static Coroutine Step(Coroutine r)
        {
            if (!routines.Contains(r))
                routines.Add(r);
            if (!r.routine.MoveNext())
            {
                r.done = true;
                routines.Remove(r);
            }
            r.frame = frame;
            r.wake = time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
            return r;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double wake;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static int loadedLevel;
        internal static int? next;

        // The scene changes at the end of the frame.
        public static void LoadLevel(int index) => next = index;
        // There is no browser: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
        // For the host: set by Quit, and the host ends its run once the command is done.
        public static bool quit;
        public static void Quit() => quit = true;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static KeyCode down;
        public static bool GetKeyDown(KeyCode key) => key == down;
        // For the host: the key is down during the next frame.
        public static void Press(KeyCode key) => down = key;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // For the host: what builds each scene, by build index.
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    }
}
