using System;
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

	/// <summary>
	/// One level: the score that passes it, the time between waves, and the waves it picks from.
	/// </summary>
	[System.Serializable]
	public class ScriptableLevel
	{
		public int scoreToPass;
		public float timeBetweenWavesMin;
		public float timeBetweenWavesMax;
		[SerializeField] public List<ScriptableWave> waves = new List<ScriptableWave>();

		/// <summary>
		/// Picks a wave with odds proportional to its chance; null when there is none to pick.
		/// </summary>
		public GameObject GetNewEnemyWavePrefab()
		{
			ScriptableWave wave = WeightedPick.Pick(waves, w => w.chance);
			return wave == null ? null : wave.wavePrefab;
		}

		public void CopyFrom(ScriptableLevel other)
		{
			CopyFromPartial(other);
			waves = new List<ScriptableWave>(other.waves);
		}

		/// <summary>
		/// Copies only the values that endless mode scales.
		/// </summary>
		public void CopyFromPartial(ScriptableLevel other)
		{
			scoreToPass = other.scoreToPass;
			timeBetweenWavesMin = other.timeBetweenWavesMin;
			timeBetweenWavesMax = other.timeBetweenWavesMax;
		}
	}

	static class WeightedPick
	{
		/// <summary>
		/// Items with a weight of 0 or less are never picked; null when no item has weight.
		/// </summary>
		public static T Pick<T>(List<T> items, Func<T, int> weight) where T : class
		{
			int total = 0;
			foreach (T item in items)
				total += Math.Max(weight(item), 0);
			if (total <= 0)
				return null;

			int roll = UnityEngine.Random.Range(0, total);
			foreach (T item in items)
			{
				roll -= Math.Max(weight(item), 0);
				if (roll < 0)
					return item;
			}
			return null;
		}
	}
}

[CreateAssetMenu(fileName = "LevelsData", menuName = "ObroVik/Levels Data",  order = 1)]
public class ScriptableLevels : ScriptableObject
{
	[SerializeField] public List<ObroVik.ScriptableLevel> levels = new List<ObroVik.ScriptableLevel>();
}
