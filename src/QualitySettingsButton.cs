/*
 * Cycles Unity's quality level from a button and shows the current level index in a child Text.
 * Start reads the level in use, so the first press moves on from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySettingsButton : MonoBehaviour
{
    private Text text;
    //--------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        text = GetComponentInChildren<Text>();
        currentQualityLevel = QualitySettings.GetQualityLevel();
        ShowQualityText();
    }

    //--------------------------------------------------------------------------
    int currentQualityLevel;

    //--------------------------------------------------------------------------
    public void IncreaseQualityLevel()
    {
        currentQualityLevel++;

        string[] names = QualitySettings.names;

        // Stepping past the last level wraps to 0: with six levels, 5 goes to 6 and then back to
        // 0.
        if( currentQualityLevel > names.Length - 1 )
            currentQualityLevel = 0;

        // true asks Unity to apply expensive changes, such as anti-aliasing, at once.
        QualitySettings.SetQualityLevel(currentQualityLevel,true);

        ShowQualityText();

    }
    //--------------------------------------------------------------------------
    void ShowQualityText()
    {
        // Shows the numeric index, not the level's name.
        text.text = currentQualityLevel.ToString();
    }
}
