/*
 * Tunable game settings kept in an asset: speeds, health, boost costs, reward timing and the
 * background switch time. Two reflection helpers overwrite these fields at run time. Both helpers
 * walk the public instance fields that GetFields returns, so a new public field is picked up
 * without other changes.
 */
using UnityEngine;

namespace ObroVik
{
	[CreateAssetMenu(fileName = "General/GeneralParams", menuName = "MiraVia/General Data", order = 1)]
	public class ScriptableGeneralData : ScriptableObject
	{
		public bool invincibleMode;

		[Header ("Play Manager Stuff")]
		public float normalGameSpeed = 1.0f;
		public float maxHealth = 100f;
		public int boostCostMagnet = 100;
		public int boostCostExtraLife = 100;
		public int boostCostDoubleCoin = 100;
		public float boostMagnetScaleMultiplier = 2f;

		public float spinnerSizeFactor = 1f;
		public float gameSpeed = 1.0f;
		public float spinnerSizeInMenu = 2.5f;
		public float spinnerResizeTime = 0.5f;

		[Header ("Rewards")]
		public float rewardSteadyTime = 3f;
		public float rewardBlinkTime = 3f;
		public float rewardMoveTime = 1f;
		public int rewardBlinkFrames = 27;
		public float rewardMinMove = 10f;
		public float rewardMaxMove = 30f;
		public float rewardMagnetizedMoveTime = 10f;

		[Header ("UX Stuff")]
		public float bgSwitchTime = 2f;



		/// <summary>
		/// Copies every public field from otherData into this object, and reference fields are
		/// shared rather than cloned. If otherData is null, GetValue throws.
		/// </summary>
		public void CopyFrom(ScriptableGeneralData otherData)
		{
			System.Reflection.FieldInfo[] fields = this.GetType().GetFields();
			foreach (System.Reflection.FieldInfo field in fields)
			{
				field.SetValue(this, field.GetValue(otherData));
			}

		}

		/// <summary>
		/// Sets only the public field whose name matches exactly, case included. An unknown name
		/// does nothing, and a value of the wrong type makes SetValue throw ArgumentException.
		/// </summary>
		public void SetField(string name, object value)
		{
			System.Reflection.FieldInfo[] fields = this.GetType().GetFields();
			foreach (System.Reflection.FieldInfo field in fields)
			{
				if (field.Name == name)
					field.SetValue(this, value);
			}
		}

	}
}
