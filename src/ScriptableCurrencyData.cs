/*
 * Asset listing currencies, each with a name and a starting amount. The list starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CurrencyData", menuName = "ObroVik/Currency Data",  order = 1)]
public class ScriptableCurrency : ScriptableObject
{
	[SerializeField] public List<ScriptableCurrencyType> Currencies = new List<ScriptableCurrencyType>();
}

[System.Serializable]
public class ScriptableCurrencyType
{
	public string name;
	public int initValue;
}
