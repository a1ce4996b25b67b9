// Stand-in of the engine, not the engine: the frame loop, scenes, time, input and the log. Host is
// the part that a host program (example/, tests/) calls to register scenes, set input and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        internal static int? pendingScene;

        internal static int scene = -1;
        public static bool quit;

        public static void Register(int buildIndex, Action builder) => builders[buildIndex] = builder;

        /// <summary>An object kept out of the scene, with its children: it never runs, and Instantiate copies it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        public static void Press(KeyCode key) => Input.held.Add(key);
        public static void Release(KeyCode key) => Input.held.Remove(key);

        public static void Mouse(float x, float y)
        {
            // These values stay until the next Mouse call, while in Unity Mouse X and Mouse Y give
            // each frame's movement and fall to 0 when the mouse is still.
            Input.axes["Mouse X"] = x;
            Input.axes["Mouse Y"] = y;
        }

        /// <summary>Destroys the scene's objects at once and builds scene buildIndex; its live objects then wake.</summary>
        public static void Load(int buildIndex)
        {
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            invokes.Clear();
            Physics.touching.Clear();
            scene = buildIndex;
            building = true;
            builders[buildIndex]();
            building = false;
            objects.ToList().ForEach(Wake);
        }

        public static void Frame()
        {
            // Each frame here lasts a fixed 0.02 s scaled by timeScale, and FixedUpdate runs once
            // per frame whenever timeScale is above 0. Unity instead measures real frame time and
            // runs FixedUpdate as many times as whole fixed steps have passed, which can be zero
            // or several.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var script in Live<MonoBehaviour>().Where(m => !m.started && m.enabled))
            {
                script.started = true;
                Send(script, "Start");
            }
            var running = Live<MonoBehaviour>().Where(m => m.started && m.enabled).ToList();
            if (Time.timeScale > 0)
            {
                running.ForEach(m => Send(m, "FixedUpdate"));
                Physics.Step(Time.deltaTime);
            }
            running.ForEach(m => Send(m, "Update"));
            foreach (var entry in routines.ToList())
                if (!entry.owner.live || !Step(entry.routine))
                    routines.Remove(entry);
            foreach (var entry in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(entry);
                Send(entry.owner, entry.method);
            }
            foreach (var animator in Live<Animator>().Where(a => a.enabled))
                animator.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, "OnAnimatorIK", 0));
            doomed.ForEach(Kill);
            doomed.Clear();
            Input.before = new HashSet<KeyCode>(Input.held);
            if (pendingScene is int next)
            {
                pendingScene = null;
                Load(next);
            }
        }

        internal static List<T> Live<T>() => objects.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>Awake for the scripts of an object and its children that have come alive.</summary>
        internal static void Wake(GameObject o)
        {
            if (building || !o.live)
                return;
            foreach (var script in o.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList())
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            o.transform.children.ToList().ForEach(t => Wake(t.gameObject));
        }

        /// <summary>Calls a message method, with or without its argument; like the engine, logs what it throws.</summary>
        internal static void Send(MonoBehaviour script, string message, object argument = null)
        {
            if (!script.live)
                return;
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// No OnDestroy message is sent here, while Unity calls OnDestroy on each script of a
        /// destroyed object.
        /// </summary>
        static void Kill(Object o)
        {
            if (o is GameObject gameObject)
            {
                gameObject.transform.children.ToList().ForEach(t => Kill(t.gameObject));
                gameObject.components.ForEach(c => c.destroyed = true);
                gameObject.transform.SetParent(null);
                objects.Remove(gameObject);
            }
            else if (o is Component component)
                component.gameObject.components.Remove(component);
            o.destroyed = true;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, Space, Escape, A, D, E, Q, S, W, Mouse0, Mouse1 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public enum RuntimePlatform { LinuxPlayer, WebGLPlayer }

    public static class Application
    {
        /// <summary>
        /// This is always LinuxPlayer here, while Unity reports the platform the game actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void Quit() => Host.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.scene };
    }
}
