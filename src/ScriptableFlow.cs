/*
 * Run-flow flags: skipping the start and end sequences, the revive count, and whether pausing is
 * allowed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FlowData", menuName = "ObroVik/Flow Data",  order = 1)]
public class ScriptableFlow : ScriptableObject
{
	public bool skipStartSequence = false;
	public bool skipEndSequence = false;
	public int allowedRevives = 1;
	public bool allowPause = true;
}
