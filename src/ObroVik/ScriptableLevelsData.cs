using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
	[System.Serializable]
	public class ScriptableWave
	{
		public string id;
		[SerializeField] public GameObject wavePrefab = null;
		/// <summary>
		/// No range is enforced here; zero or negative values are kept as given.
		/// </summary>
		public int chance;
	}
}

[CreateAssetMenu(fileName = "LevelsData", menuName = "ObroVik/Levels Data",  order = 1)]
public class ScriptableLevels : ScriptableObject
{
	[SerializeField] public List<ObroVik.ScriptableLevel> levels = new List<ObroVik.ScriptableLevel>();
}
