/*
 * Shows the currently selected skin, either as a UI sprite or as a child model. SkinUpdated runs
 * on the static TTSkinsManager.OnSkinUpdated event and when a run is entered. In model mode, each
 * skin prefab is instantiated once as a child with the prefab's name and later found again by that
 * name, so switching skins mostly toggles which child is active.
 */
using UnityEngine;
using UnityEngine.UI;
using ObroVik;

namespace RenvoBex
{
    public class SkinHolder : TTBehaviour
    {
        public GameObject spinner;
        private GameObject selectedModel;

        public bool isUi;

        void Awake()
        {
            base.Awake();
            // A static event; OnDestroy detaches the handler again.
            TTSkinsManager.OnSkinUpdated += this.SkinUpdated;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            TTSkinsManager.OnSkinUpdated -= this.SkinUpdated;
        }

        void OnEnable()
        {

        }

        public void SkinUpdated()
        {

            // Nothing changes while no skin is selected.
            if (skinsManager.selectedSkinData == null) return;

            if (isUi)
            {
                spinner.GetComponent<Image>().sprite = skinsManager.selectedSkinData.skinImage;
            }
            else
            {

                GameObject toSpawn = skinsManager.selectedSkinData.skinPrefab;

                string toSpawnName = toSpawn.name;

                Debug.Log("Replace skin = " + toSpawnName);

                // After the first call, only the previously shown model is hidden.
                if (selectedModel)
                {
                    selectedModel.SetActive(false);
                }
                else
                {
                    //First run

                    foreach (ScriptableSkin ss in dataHolder.skinsData.skins)
                    {
                        // On the first call no model is known yet, so each child named after a
                        // skin's gamePrefab is hidden.
                        Transform t = this.transform.FindChild(ss.gamePrefab.name);
                        if (t)
                        {
                            t.gameObject.SetActive(false);
                        }
                    }

                }

                // A copy is made only when no child has that name yet.
                if (!this.transform.FindChild(toSpawnName))
                {
                    GameObject go = Instantiate(toSpawn, transform.position, Quaternion.identity);
                    // Passing false keeps the prefab's local position, rotation and scale under
                    // this object.
                    go.transform.SetParent(this.transform, false);
                    // Strips the "(Clone)" suffix that Instantiate adds, so later lookups by the
                    // prefab name find this copy.
                    go.name = go.name.Replace("(Clone)", string.Empty);
                }

                selectedModel = transform.FindChild(toSpawnName).gameObject;

                // Reset to the holder's origin before it is shown.
                selectedModel.transform.localPosition = Vector3.zero;
                selectedModel.SetActive(true);
            }


        }



        #region IMPLEMENTED METHODS

        public override void OnRunEnter()
        {

            // Refreshes the skin at the start of each run.
            SkinUpdated();
        }

        public override void OnRunExit()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {

        }

        public override void OnRunPause()
        {
        }

        public override void OnRunResume()
        {
        }

        public override void OnRunContinue()
        {
        }

        public override void OnRunLose()
        {

        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
        #endregion


    }
}
