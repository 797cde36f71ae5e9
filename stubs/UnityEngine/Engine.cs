// The engine stand-in's own host API (not a Unity class): the host program and the tests build scenes and
// prefabs in code, run frames on a fixed 1/60 s step, feed touches and read the log through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal const double Step = 1.0 / 60.0;
        internal static int frameCount;
        internal static double timeD, realtime;
        internal static float timeScale = 1f;
        internal static string loadedLevelName = "";
        internal static int loadedLevel;

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static string pendingLoad;

        // stand-in's own: host API
        /// <summary>Where Debug.Log* and the engine's errors go (default: standard output).</summary>
        public static Action<string> Log = Console.WriteLine;

        // stand-in's own: host API
        /// <summary>Raised after a scene is built and woken, with its name.</summary>
        public static event Action<string> SceneLoaded;

        // stand-in's own: host API
        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        // stand-in's own: host API
        /// <summary>Destroys every object (no messages), scriptable objects too (singletons kept in them start
        /// afresh, as in a new run), forgets scenes, prefabs and SceneLoaded handlers, time and input back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            foreach (ScriptableObject so in ScriptableObject.made) so.destroyed = true;
            ScriptableObject.made.Clear();
            behaviours.Clear();
            pendingWake.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            scenes.Clear();
            prefabs.Clear();
            pendingLoad = null;
            capture = null;
            deferDepth = 0;
            Input.touches = new Touch[0];
            frameCount = 0;
            timeD = realtime = 0;
            timeScale = 1f;
            loadedLevelName = "";
            loadedLevel = 0;
            QuitRequested = false;
            SceneLoaded = null;
        }

        // stand-in's own: host API
        /// <summary>The builder makes the scene's objects in code; registration order gives the level indices.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
            else scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index].Key : null;
        }

        // stand-in's own: host API
        /// <summary>Resources.Load(path) returns this object.</summary>
        public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }

        // stand-in's own: host API
        /// <summary>Runs build with messages held back and marks all it made as an asset: never woken, updated
        /// or found; Instantiate clones it into the scene.</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            List<GameObject> outer = capture;
            List<GameObject> made = capture = new List<GameObject>();
            GameObject root;
            deferDepth++;
            try { root = build(); }
            finally { deferDepth--; capture = outer; }
            if (outer != null) outer.AddRange(made);
            foreach (GameObject go in made)
            {
                go.isAsset = true;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour) { ((MonoBehaviour)c).pendingWake = false; pendingWake.Remove((MonoBehaviour)c); }
            }
            return root;
        }

        // stand-in's own: host API
        /// <summary>Loads a scene now (Application.LoadLevel waits for the end of the frame).</summary>
        public static void LoadScene(string name) { DoLoad(name); }

        // stand-in's own: host API
        /// <summary>The touches seen from the next frame on, until changed. A touch Ended or Canceled also
        /// counts as Input.GetMouseButtonUp(0).</summary>
        public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }

        // stand-in's own: host API
        /// <summary>Sends OnApplicationPause(paused) to every live script.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb)) Send(mb, "OnApplicationPause", paused);
        }

        // stand-in's own: host API
        /// <summary>Sends OnApplicationQuit to every live script.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb)) Send(mb, "OnApplicationQuit", null);
        }

        // stand-in's own: host API
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        // stand-in's own: host API
        public static void RunSeconds(float s) { Frames((int)Math.Round(s / Step)); }

        // stand-in's own: host API
        /// <summary>Runs frames until cond holds, at most maxFrames; returns cond.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !cond(); i++) Frame();
            return cond();
        }

        // stand-in's own: host API
        /// <summary>One frame: time, trigger messages, Start, Update, coroutines and invokes, LateUpdate, then
        /// destroys and a pending level load.</summary>
        public static void Frame()
        {
            frameCount++;
            timeD += Step * timeScale;
            realtime += Step;
            Triggers();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (Live(mb) && !mb.started) { mb.started = true; Send(mb, "Start", null); }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb) && mb.started) Send(mb, "Update", null);
            RunCoroutines();
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb) && mb.started) Send(mb, "LateUpdate", null);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            for (int round = 0; round < 10; round++)
            {
                List<KeyValuePair<Object, double>> due = pendingDestroy.FindAll(p => p.Value <= timeD + 1e-9);
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.Value <= timeD + 1e-9);
                foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key, true);
            }
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                DoLoad(name);
            }
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            coroutines.RemoveAll(co => co.done);
        }

        static void DoLoad(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in SceneObjects())
                if (go.transform.parent == null && !go.keep) DestroyNow(go, true);
            loadedLevelName = name;
            loadedLevel = index;
            deferDepth++;
            try { scenes[index].Value(); }
            finally { deferDepth--; }
            WakePending();
            if (SceneLoaded != null) SceneLoaded(name);
        }
    }
}
