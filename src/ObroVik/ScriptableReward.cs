using System;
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
