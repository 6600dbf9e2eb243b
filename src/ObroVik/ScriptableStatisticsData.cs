/*
 * Data assets for groups of sound clips and for statistics. Stats are grouped into categories, and
 * each stat carries flags for per-run, in-a-row or accumulated counting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObroVik
{
	[Serializable]
	public class ScriptableClipList
	{
		public string id;
		[SerializeField] public List<AudioClip> clips = null;

		/// <summary>
		/// Returns a random clip, or null when the list is empty. Random.Range with int arguments
		/// excludes the upper bound, so with three clips the index is 0, 1 or 2.
		/// </summary>
		public AudioClip GetSound()
		{
			if (clips.Count == 0)
				return null;

			return clips[UnityEngine.Random.Range(0, clips.Count)];
		}
	}

	[Serializable]
	public class ScriptableStat
	{
		public string id;
		public bool countPerRun;
		public bool countInRow;
		public bool countAccumulate;
	}

	[Serializable]
	public class ScriptableStatCategory
	{
		public string id;
		[SerializeField] public List<ScriptableStat> stats = null;
	}

	[CreateAssetMenu(fileName = "StatisticsData", menuName = "ObroVik/Statistics Data")]
	public class ScriptableStatistics : ScriptableObject
	{
		[SerializeField]
		public List<ScriptableStatCategory> statCategories = null;

	}
}
