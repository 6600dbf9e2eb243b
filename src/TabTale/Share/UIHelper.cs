/*
 * Toggles configured objects: _Run deactivates every hide entry, then activates every show entry.
 */
using UnityEngine;

namespace TabTale.Share
{
	public class UIHelper: MonoBehaviour
	{
		public GameObject[] hide;
		public GameObject[] show;

		public void _Run()
		{
			for(int i = 0; i < hide.Length; i++){
				hide[i].SetActive(false);
			}
			
			// Showing runs last, so an object listed in both arrays ends up active.
			for(int i = 0; i < show.Length; i++){
				show[i].SetActive(true);
			}
		}
	}
}
