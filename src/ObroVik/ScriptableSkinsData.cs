/*
 * A skin catalog asset edited in the inspector. Each entry pairs a sprite and an in-game prefab
 * with a cost and with purchased and selected flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
	[Serializable]
	public class ScriptableSkin
	{
		public string skinName;
		public Sprite skinImage;
		public GameObject gamePrefab;
		public int cost;
		public bool isPurchased;
		public bool isSelected;
	}

	[CreateAssetMenu(fileName = "SkinsData", menuName = "ObroVik/Skins Data")]
	public class ScriptableSkins : ScriptableObject
	{
		[SerializeField]
		public List<ScriptableSkin> skins = null;
	}
}
