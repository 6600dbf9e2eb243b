/*
 * Pauses the game behind a debug panel. OpenPanel shows the panel, hides its open button and sets
 * Time.timeScale to zero, and ClosePanel reverses all three, setting the time scale back to one.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugData : MonoBehaviour
{
    public static DebugData Inst;
    public GameObject panel;
    public Button openPanelButton;

    private bool _active;

    void Awake()
    {
        // Inst points at whichever instance ran Awake last.
        Inst = this;
        _active = true;
    }

    void Start()
    {

    }

    void OnDestroy()
    {
         
    }

    public void OpenPanel()
    {
        panel.SetActive(true);
        openPanelButton.gameObject.SetActive(false);
        Time.timeScale = 0;

    }

    public void ClosePanel()
    {
        panel.SetActive(false);
        openPanelButton.gameObject.SetActive(true);
        Time.timeScale = 1;
    }

}
