// Stand-in for the Unity engine's Social API: a local platform keeping each achievement's progress (host stand-in, not the engine).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        static Social()
        {
            EngineHost.Resetting += () => active = null;
        }

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new Local()); }
            set { active = value; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    // Keeps each achievement's highest reported progress.
    public class Local : ISocialPlatform
    {
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            double old;
            progress[achievementID] = progress.TryGetValue(achievementID, out old) ? Math.Max(old, value) : value;
            Debug.Log("Achievement " + achievementID + ": " + progress[achievementID]);
            if (callback != null)
            {
                callback(true);
            }
        }

        // Host-side: the achievement's progress, 0 when never reported.
        public double Progress(string achievementID)
        {
            double value;
            return progress.TryGetValue(achievementID, out value) ? value : 0;
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Game Center's platform; on this host it keeps progress locally as well.
    public class GameCenterPlatform : Local
    {
    }
}
