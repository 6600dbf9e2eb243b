/*
 * Serializable data for achievements, edited in the Unity inspector and stored in an asset made
 * from the Create menu. The asset holds a list of events. Each event has its own list of
 * achievements, and each achievement has a target value, a level number and flags for in-a-row or
 * in-run counting. Two small classes hold one string per store platform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
	[Serializable]
	public class StoreId
	{
		public string ios;
		public string google;

		public StoreId(string iosValue, string googleValue)
		{
			this.ios = iosValue;
			this.google = googleValue;
		}
	}

	[Serializable]
	public class StoreUrl
	{
		public string ios;
		public string google;

		public StoreUrl(string iosValue, string googleValue)
		{
			this.ios = iosValue;
			this.google = googleValue;
		}
	}

	[Serializable]
	public class ScriptableAchivement
	{
		public string id;
		public string description;
		public int value;
		public int inLevel;
		public bool inARow;

		[Header ("Other")]
		public bool inRun;
	}

	[Serializable]
	public class ScriptableAchivementEvent
	{
		public string id;
		[SerializeField] public List<ScriptableAchivement> achivements = null;
	}

	[CreateAssetMenu(fileName = "AchivementsData", menuName = "ObroVik/Achivements Data")]
	public class ScriptableAchivements : ScriptableObject
	{
		[SerializeField]
		public List<ScriptableAchivementEvent> events = null;

	}
}
