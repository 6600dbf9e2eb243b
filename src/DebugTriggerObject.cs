/*
 * Keeps a target GameObject's active state in step with a child Toggle. Awake wires the listener
 * and seeds the toggle from the target, and each later toggle change activates or deactivates the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTriggerObject : MonoBehaviour
{
    public GameObject activateObject;

    private Toggle    toggle;
    //--------------------------------------------------------------------------

    void Awake()
    {
        toggle = GetComponentInChildren<Toggle>();
        toggle.onValueChanged.AddListener( OnToggleValueChanged );
        
        // Setting isOn after AddListener fires the listener whenever the value changes, so the
        // target is set to its own current state.
        toggle.isOn = activateObject.activeInHierarchy;

    }

    //--------------------------------------------------------------------------
    void OnDestroy()
    {
        toggle.onValueChanged.RemoveAllListeners();
    }

    //--------------------------------------------------------------------------
    void OnToggleValueChanged( bool val )
    {
        activateObject.SetActive( val );
    }
}
