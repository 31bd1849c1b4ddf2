// Stand-in for the Unity engine's player loop and scene loading: the host registers scenes, loads
// one and runs frames. Awake when the scene is built (or when an object is first activated), Start
// before a behaviour's first Update, then each frame Update, tweens, coroutines, LateUpdate and the
// end-of-frame coroutines. Messages are found by name on the class or its bases, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal float resumeAt;
        internal int steppedFrame = -1;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        static bool inFrame;
        static string pendingScene;

        /// <summary>Every line that the engine and the stand-ins printed, in order.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Called once a frame after Update; the tween replacement hangs on it.</summary>
        internal static event Action AfterUpdate;

        public static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
            // Asked outside a frame, the scene is built at once, whereas Unity always finishes
            // LoadScene on the next frame.
            if (!inFrame) LoadPending();
        }

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene registered as " + name);
            foreach (GameObject g in objects) g.Destroy();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            loading = true;
            try { scenes[name](); } finally { loading = false; }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Wake(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) Wake(mb);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void StopCoroutinesOf(GameObject g)
        {
            coroutines.RemoveAll(c => c.owner.gameObject == g);
        }

        static void Send(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = mb.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(mb, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            Print("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        /// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
        internal static void Step(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            c.endOfFrame = false;
            try { c.done = !c.routine.MoveNext(); }
            catch (Exception e) { c.done = true; Report(e); }
            if (c.done) return;
            object current = c.routine.Current;
            // Only WaitForSeconds and WaitForEndOfFrame are honoured; any other yielded value, a
            // nested Coroutine included, resumes on the next frame, whereas Unity waits for a
            // yielded Coroutine to finish.
            c.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            c.endOfFrame = current is WaitForEndOfFrame;
        }

        static float FrameSeconds { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); } }

        /// <summary>Runs one frame of 1/targetFrameRate seconds of real time.</summary>
        public static void Frame()
        {
            if (pendingScene != null) LoadPending();
            inFrame = true;
            // Time moves by a fixed 1/targetFrameRate per frame (1/60 s when unset), not by
            // measured time as in Unity, so runs repeat exactly.
            Time.Advance(FrameSeconds);
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (Live(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in all)
                if (Live(mb) && mb.started) Send(mb, "Update");
            AfterUpdate?.Invoke();
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !c.endOfFrame && c.steppedFrame != Time.frameCount && Time.time >= c.resumeAt) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && mb.started) Send(mb, "LateUpdate");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.endOfFrame) Step(c);
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            inFrame = false;
            if (pendingScene != null) LoadPending();
        }

        /// <summary>Runs frames until the given seconds of real time have passed.</summary>
        public static void Run(float seconds)
        {
            float frame = FrameSeconds;
            for (float t = 0; t < seconds - frame / 2; t += frame) Frame();
        }

        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float realSeconds)
        {
            frameCount++;
            unscaledDeltaTime = realSeconds;
            deltaTime = realSeconds * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message?.ToString()); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>The int form leaves out max.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size here, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects and builds the scene registered under the name;
        /// asked during a frame, it happens once the frame ends.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
    }
}
