// Stand-in for the Unity engine (not Unity): the frame loop in Unity's order, timers and coroutines
// on scaled time, scene loading, key presses, PlayerPrefs and the other small engine services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // What the host adds, not Unity's API: opening scene 0 from its builder, running a frame, pressing a key.
    public static class Engine
    {
        internal class Timer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal IEnumerator routine;
            internal float due, repeat;

            internal void Step()
            {
                if (!routine.MoveNext()) timers.Remove(this);
                else due = now + (routine.Current is WaitForSeconds w ? w.seconds : 0f);
            }
        }

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static List<Timer> timers = new List<Timer>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static float now;
        static Action build;
        internal static bool loading;

        // Registers the builder of scene 0 and builds it, as LoadScene(0) does.
        public static void Open(Action buildScene0)
        {
            build = buildScene0;
            Load();
        }

        public static void Press(KeyCode key) => pressed.Add(key);

        // One frame of 0.02 s in Unity's order.
        public static void Frame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            AwakeNew();
            foreach (MonoBehaviour s in Scripts())
            {
                if (!s.started && s.enabled && Live(s)) { s.started = true; s.Call("Start", null); }
            }
            Each("Update");
            if (Time.timeScale > 0)
            {
                // In this stub FixedUpdate and the physics step run once per frame and are skipped
                // at time scale 0; Unity runs them as many times as fixed steps fit the elapsed
                // time.
                Each("FixedUpdate");
                Physics.Step();
            }
            Each("LateUpdate");
            now += Time.deltaTime;
            foreach (Timer t in timers.Where(t => t.due <= now).OrderBy(t => t.due).ToList())
            {
                if (!timers.Contains(t)) continue;
                if (!t.owner) timers.Remove(t);
                else if (t.routine != null) t.Step();
                else
                {
                    if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                    t.owner.Call(t.method, null);
                }
            }
            foreach (Object o in doomed.ToList())
            {
                if (o is GameObject g)
                {
                    g.Kill();
                    (g.transform.parent?.children ?? roots).Remove(g.transform);
                }
                else if (o is Component c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            doomed.Clear();
            down.Clear();
            if (loading) Load();
        }

        static void Load()
        {
            roots.ToList().ForEach(r => r.gameObject.Kill());
            roots.Clear();
            timers.Clear();
            doomed.Clear();
            loading = false;
            build();
        }

        internal static void AwakeNew()
        {
            foreach (MonoBehaviour s in Scripts())
            {
                if (!s.awoken && Live(s)) { s.awoken = true; s.Call("Awake", null); }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour s in Scripts())
            {
                if (s.started && s.enabled && Live(s)) s.Call(message, null);
            }
        }

        static bool Live(Component c) => c && c.gameObject && c.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Scripts() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        // Every active object, depth first; prefabs sit under an inactive root and are skipped.
        internal static IEnumerable<GameObject> Active()
        {
            Stack<Transform> stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.gameObject.activeSelf || t.destroyed) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// In this stub every frame lasts a fixed 0.02 s scaled by timeScale; Unity measures the
        /// real time of each frame.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    /// <summary>
    /// Only the A key exists in this stub; Unity's KeyCode names every key and button.
    /// </summary>
    public enum KeyCode { A }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// In this stub an error is written to the console just as Log does; Unity records it as an
        /// error in its log.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1080 in this stub; Unity gives the current screen or window width in pixels.
        /// </summary>
        public static int width => 1080;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame: the scene is cleared and built anew.
        public static void LoadScene(int sceneBuildIndex) => Engine.loading = true;
    }
}
