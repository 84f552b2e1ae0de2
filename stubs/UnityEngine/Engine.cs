// Stand-in for the Unity engine: the frame loop that the host drives, time, input, saved settings and the app.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the host calls: Frame runs one frame of 1/60 s; Register tells how the scene is built again on a load.</summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly 1/60 s times timeScale, unlike Unity, whose
        /// deltaTime is the measured length of each frame.
        /// </summary>
        const float FrameSeconds = 1f / 60, FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator body, float resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;
        static Action buildScene;
        internal static bool loadRequested;
        /// <summary>Scaled seconds since the run began.</summary>
        public static float time { get; private set; }
        public static bool quit { get; internal set; }
        internal static string sceneName { get; private set; }

        public static void Register(string name, Action build) { sceneName = name; buildScene = build; }

        public static void Reset()
        {
            objects.Clear(); routines.Clear(); Physics2D.contacts.Clear();
            // Random is reseeded with 1 on every Reset, so runs repeat exactly; Unity seeds its
            // generator differently on each start.
            time = fixedTime = 0; Time.timeScale = 1; Random.source = new System.Random(1); quit = loadRequested = false; Input.ReleaseAll(); Input.EndFrame();
        }

        public static void Frame()
        {
            // What a Start creates starts in the same frame.
            for (List<MonoBehaviour> fresh; (fresh = Scripts().Where(s => !s.started).ToList()).Count > 0;)
            {
                foreach (var script in fresh) Awake(script);
                foreach (var script in fresh) { script.started = true; Call(script, "Start"); }
            }
            time += Time.deltaTime;
            while (fixedTime + FixedStep <= time)
            {
                fixedTime += FixedStep;
                foreach (var script in Scripts()) if (script.started && script.enabled) Call(script, "FixedUpdate");
                Physics2D.Step(FixedStep);
            }
            foreach (var script in Scripts()) if (script.started && script.enabled && script.gameObject.activeInHierarchy) Call(script, "Update");
            foreach (var routine in routines.Where(r => r.resumeAt <= time || !r.owner.gameObject.activeInHierarchy).ToList())
            {
                routines.Remove(routine);
                if (routine.owner.gameObject.activeInHierarchy) Advance(routine.owner, routine.body);
            }
            foreach (var obj in objects.Where(o => o.destroyAt <= time).ToList()) Kill(obj);
            if (loadRequested)
            {
                Console.WriteLine($"scene: load {sceneName}");
                foreach (var obj in objects.ToList()) Kill(obj);
                routines.Clear(); Physics2D.contacts.Clear(); loadRequested = false;
                buildScene();
            }
            Input.EndFrame();
        }

        internal static float DeltaTime => FrameSeconds * Time.timeScale;

        static List<MonoBehaviour> Scripts() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Awake(MonoBehaviour script)
        {
            if (script.awoken) return;
            script.awoken = true;
            Call(script, "Awake");
        }

        /// <summary>Calls a script's message, if it has one; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Call(MonoBehaviour script, string message, object argument = null)
        {
            var key = (script.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try { method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Console.WriteLine($"error: {e.InnerException.GetType().Name} in {key.Item1.Name}.{message}"); }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) => Advance(owner, body);

        static void Advance(MonoBehaviour owner, IEnumerator body)
        {
            try { if (!body.MoveNext()) return; }
            catch (Exception e) { Console.WriteLine($"error: {e.GetType().Name} in a coroutine of {owner.GetType().Name}"); return; }
            // Any yielded value other than WaitForSeconds, a nested IEnumerator included, resumes
            // the next frame. Unity would run a yielded IEnumerator as a nested coroutine and wait
            // for it to finish.
            routines.Add((owner, body, time + (body.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }

        static void Kill(GameObject obj)
        {
            foreach (var script in obj.components.OfType<MonoBehaviour>().Where(s => s.awoken).ToList()) Call(script, "OnDestroy");
            obj.destroyed = true;
            objects.Remove(obj);
            foreach (var child in obj.transform.children.ToList()) Kill(child.gameObject);
            obj.transform.parent = null;
        }

        /// <summary>Copies the hierarchy with its components; references into the copied hierarchy are pointed at the copies.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(original, null, map);
            root.name = original.name + "(Clone)";
            root.transform.position = position;
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var copy)) field.SetValue(component, copy);
            foreach (var script in map.Values.OfType<MonoBehaviour>().Where(s => s.gameObject.activeInHierarchy).ToList()) Awake(script);
            return root;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform.children.ToList()) Copy(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.DeltaTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { Escape }

    /// <summary>The host sets what is held; a press and a mouse release count for the frame after them.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
        static bool mouseHeld, mouseReleased;
        public static Vector3 mousePosition;

        public static bool anyKey => held.Count > 0 || mouseHeld;

        public static bool GetKey(string name) => held.Contains(name);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString().ToLowerInvariant());

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseReleased;

        public static void Hold(string name) { if (held.Add(name)) pressed.Add(name); }

        public static void Let(string name) => held.Remove(name);

        public static void HoldMouse() => mouseHeld = true;

        public static void ReleaseAll()
        {
            held.Clear();
            mouseReleased = mouseHeld;
            mouseHeld = false;
        }

        internal static void EndFrame() { pressed.Clear(); mouseReleased = false; }
    }

    /// <summary>Saved settings, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        /// <summary>
        /// Quit prints a line and sets Engine.quit, which ends the host's loop. Objects stay alive
        /// and no OnApplicationQuit is sent, unlike Unity, which shuts the player down.
        /// </summary>
        public static void Quit() { Console.WriteLine("application: quit"); Engine.quit = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}
