// Stand-in for the Unity engine's Handheld, QualitySettings and Debug (host stand-in, not the engine).
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        /// <summary>
        /// Only writes "Vibrate" to the console, while Unity's Handheld.Vibrate vibrates the
        /// device.
        /// </summary>
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Fixed names, unlike Unity's, which come from the project's quality settings.
        /// </summary>
        static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 3;

        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, levelNames.Length - 1);
        }
    }

    public static class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + Text(message));
        }
    }
}
