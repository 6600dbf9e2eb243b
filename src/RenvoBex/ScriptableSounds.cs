using System.Collections.Generic;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    /// <summary>
    /// The game's sounds: one clip list per sound id.
    /// </summary>
    [CreateAssetMenu(fileName = "SoundsData", menuName = "ObroVik/Sounds Data")]
    public class ScriptableSounds : ScriptableObject
    {
        [SerializeField] public List<ScriptableClipList> sounds = new List<ScriptableClipList>();

        /// <summary>
        /// A random clip of that id; null for an unknown id or an empty list.
        /// </summary>
        public AudioClip GetSound(string id)
        {
            ScriptableClipList list = sounds.Find(s => s.id == id);
            return list == null ? null : list.GetSound();
        }
    }
}
