/*
 * Holds inspector-assigned references to the game's scriptable data assets and to the prefabs used
 * for debug entries, for other components to read. It has no logic of its own, and its Start and
 * Update methods are empty.
 */
using UnityEngine;

using RenvoBex;

namespace ObroVik
{
    public class TTDataHolder : MonoBehaviour
    {
        [Header("Game Data")]
        public ScriptableHud hudData;
        public ScriptableFlow flowData;
        public ScriptableSkins skinsData;
        public ScriptableAchivements achivementsData;
        public ScriptableStatistics statisticsData;
        public ScriptableGeneralData generalData;
        /// <summary>
        /// Declared with the same type as generalData but kept as a separate field, so the two can
        /// point at different assets.
        /// </summary>
        public ScriptableGeneralData currentGeneralData;
        public ScriptableSounds soundsData;

        public ScriptableLevels levelsData;
        public ScriptableLevel currentLevel; //Current level information, by default when the game launches, this equal to First level in LevelsData

        [Header("Prefabs for debug")]
        public GameObject headerPrefab;
        public GameObject paramFreePrefab;
        public GameObject paramTogglePrefab;

        public void Start()
        {
        }

        /// <summary>
        /// Virtual so subclasses can add per-frame work.
        /// </summary>
        protected virtual void Update()
        {
        }
    }

}
