// Stand-in for the Unity engine's AudioClip and AudioSource (host stand-in, not the engine).
using System;

namespace UnityEngine
{
    // The host makes one with `new AudioClip { name = "..." }`.
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null)
                return;
            Console.WriteLine("Sound: " + clip.name);
        }
    }
}
