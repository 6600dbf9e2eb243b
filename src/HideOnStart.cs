using UnityEngine;

// ReSharper disable once CheckNamespace
// ReSharper disable once UnusedMember.Global
// ReSharper disable once IdentifierTypo
public class HideOnStart : MonoBehaviour
{
    // Use this for initialization
	// ReSharper disable once UnusedMember.Local
	// ReSharper disable once IdentifierTypo
    private void Start ()
	{
	    // Deactivating the object also stops this component, so Start runs once and the object
	    // stays off until something else enables it.
	    gameObject.SetActive(false);
	}
}
