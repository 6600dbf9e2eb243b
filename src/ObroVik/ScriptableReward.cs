using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
	[Serializable]
	public class ScriptableReward
	{
		public enum Type
		{
			/// <summary>
			/// Undefined is the first member, so a new reward defaults to it.
			/// </summary>
			Undefined,
			Coins,
			Energy
		}

		public Type type;
		public int value;
		public int chance;
	}
}

namespace ObroVik
{
	[CreateAssetMenu(fileName = "RewardsData", menuName = "ObroVik/Rewards Data")]
	public class ScriptableRewards : ScriptableObject
	{
		[SerializeField] public List<ScriptableReward> rewards = new List<ScriptableReward>();

		/// <summary>
		/// Picks a reward with odds proportional to its chance; a chance of 0 or less is never
		/// picked, and null comes back when nothing can be.
		/// </summary>
		public ScriptableReward SelectReward()
		{
			return WeightedPick.Pick(rewards, r => r.chance);
		}
	}
}
