/*
 * HUD settings asset: which elements show, whether the music and sound toggles use two buttons,
 * score text prefixes, and a game-over coin amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HudData", menuName = "ObroVik/Hud Data",  order = 1)]
public class ScriptableHud : ScriptableObject
{
	public bool showLevel = false;
	public bool showCoins = false;
	public bool showMockBanner = false;
	public bool musicToggleIsTwoButtons = false;
	public bool soundToggleIsTwoButtons = false;
	public bool skipScoreOverlay = false;

	/// <summary>
	/// The prefixes default to empty, so no text shows before a score until a prefix is set.
	/// </summary>
	public string scorePrefix = string.Empty;
	public string overlayScorePrefix = string.Empty;
	public string bestScorePrefix = string.Empty;
	public string accumulatedScorePrefix = string.Empty;

	public bool showMenuButtonsPanel = true;
	public bool showAccumulatedScore = true;

	public int gameoverRvCoinReward = 10;
}
