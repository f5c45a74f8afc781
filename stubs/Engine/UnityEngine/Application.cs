// Stands in for UnityEngine.Application and its enums; OpenURL records the address, Quit sets a flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, OSXPlayer, Android, IPhonePlayer, WindowsEditor, LinuxEditor, OSXEditor }

    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

    public static class Application
    {
        /// <summary>Every address given to OpenURL, oldest first.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Set by Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed here whatever the host; Unity reports the platform it really runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get; set; } = "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static void OpenURL(string url) { OpenedUrls.Add(url); }

        public static void Quit() { QuitRequested = true; }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { Runtime.LoadScene(name); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
