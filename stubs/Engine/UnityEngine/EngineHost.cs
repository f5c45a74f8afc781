// Not Unity API: the host's and tests' handle on the engine stand-in (scenes, frame loop, input, reset).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Seconds of simulated time per frame.</summary>
        public static float FrameTime = 0.02f;

        /// <summary>The PlayerPrefs file: env var GAME_PREFS_FILE, else PlayerPrefs.txt in the current directory.</summary>
        public static string PrefsPath = Environment.GetEnvironmentVariable("GAME_PREFS_FILE") ?? "PlayerPrefs.txt";

        /// <summary>What Input.acceleration reports.</summary>
        public static Vector3 Acceleration;

        /// <summary>Exceptions that scripts threw inside engine calls (logged and skipped, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Destroys every object (scene, persistent, prefabs), forgets scene builders, sets time to 0, clears input and reloads prefs from PrefsPath.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            Physics2D.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Load();
            Application.OpenedUrls.Clear();
            Application.QuitRequested = false;
            GameAnalyticsSDK.GameAnalytics.Events.Clear();
            Exceptions.Clear();
            Acceleration = Vector3.zero;
            Screen.width = 1280;
            Screen.height = 720;
        }

        public static void RegisterScene(string name, Action build) { Runtime.sceneBuilders[name] = build; }

        /// <summary>Like SceneManager.LoadScene: at the end of the current frame, or now when no frame is running.</summary>
        public static void LoadScene(string name) { Runtime.LoadScene(name); }

        public static string ActiveScene { get { return Runtime.activeScene; } }

        /// <summary>An object in no scene: it gets no script calls and Find does not see it; children parented under it belong to it.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.isPrefabRoot = true;
            return prefab;
        }

        /// <summary>One frame: input, fixed steps, Start, Update, invokes and coroutines, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void Frame() { Runtime.Frame(); }

        /// <summary>Runs frames until that much simulated (unscaled) time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Every live scene object (DontDestroyOnLoad ones too), in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects { get { return Runtime.SceneObjects(); } }

        /// <summary>A key that is down in the next frame only.</summary>
        public static void KeyDown(KeyCode key) { Input.QueueKey(key); }

        /// <summary>Presses (or moves) the touch/mouse at a screen point; held until Release.</summary>
        public static void Touch(Vector2 screenPos) { Input.QueueTouch(screenPos); }

        public static void Release() { Input.QueueRelease(); }

        /// <summary>Seeds UnityEngine.Random.</summary>
        public static void Seed(int seed) { Random.InitState(seed); }
    }
}
