// Stand-in for the Unity engine's Application and RuntimePlatform (host stand-in, not the engine).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor
    }

    public static class Application
    {
        // Host-side: settable, the game's device by default.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string identifier { get; set; } = "com.obrovik.spinner";
        public static string version { get; set; } = "1.0";
        // Host-side: the last URL passed to OpenURL.
        public static string lastOpenedUrl;

        public static string persistentDataPath
        {
            get { return EngineHost.persistentDataPath; }
        }

        public static void OpenURL(string url)
        {
            lastOpenedUrl = url;
            Console.WriteLine("OpenURL: " + url);
        }
    }
}
