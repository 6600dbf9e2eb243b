/*
 * Builds a skin shop from the skin assets. Awake merges each asset with its persisted purchase
 * flag and the saved selected name, creates one menu item per skin, then previews the selected
 * skin. DisplaySkin previews a skin and toggles the purchase and select buttons. PurchaseSkin
 * charges currency, persists the unlock and selects the skin, and SelectSkin stores the choice
 * under the "SelectedSkin" key. Menu items are looked up by a GameObject name equal to the skin
 * name, so skin names should be unique.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    /// <summary>
    /// Runtime copy of a ScriptableSkin's fields, so the purchase and selection flags can change
    /// per session without being assigned back onto the asset.
    /// </summary>
    public class SkinData
    {
        public string skinName;
        public Sprite skinImage;
        public GameObject skinPrefab;
        public int cost;

        public bool isPurchased;
        public bool isSelected;

        public SkinData(ScriptableSkin skin)
        {
            this.skinName = skin.skinName;
            this.skinImage = skin.skinImage;
            this.skinPrefab = skin.gamePrefab;
            this.cost = skin.cost;
            this.isPurchased = skin.isPurchased;
            this.isSelected = skin.isSelected;
        }
    }

	public class TTSkinsManager : TTBehaviour
    {
        /// <summary>
        /// Initialised with an empty delegate so it can be raised even when nothing has subscribed.
        /// </summary>
        public static event System.Action OnSkinUpdated = delegate { };

        public SkinData selectedSkinData;
        public SkinData displayedSkinData;

        public GameObject menuSkinItemPrefab;
        public GameObject menuSkinsContent;
        public GameObject menuDisplayedSpinner;
        public GameObject selectButton;
        public GameObject purchaseButton;

        public string selectedSkin = string.Empty;
        public string displayedSkin = string.Empty;

        List<GameObject> menuSkinItems = new List<GameObject>();
        List<SkinData> skins = new List<SkinData>();

        void Awake()
        {
            base.Awake();
            
            // Until a skin has been saved, the first asset skin is the default selection, so the
            // asset list must not be empty.
            selectedSkin = TTPlayerPrefs.GetString("SelectedSkin", dataHolder.skinsData.skins[0].skinName);
            displayedSkin = selectedSkin;

            for (int i = 0; i < dataHolder.skinsData.skins.Count; i++)
            {
                var skin = new SkinData(dataHolder.skinsData.skins[i]);//load data from asset
                
                 // The persisted flag wins, and the asset's isPurchased only serves as the default
                 // for skins never bought.
                 skin.isPurchased = TTPlayerPrefs.GetBool("IsSkinPurchased_" + dataHolder.skinsData.skins[i].skinName, dataHolder.skinsData.skins[i].isPurchased);

                skin.isSelected = (skin.skinName == selectedSkin);
                // If the saved name matches no skin, selectedSkinData stays null.
                if (skin.isSelected)
                {
                    selectedSkinData = skin;
                }
                skins.Add(skin);

                GameObject menuSkinItem = Instantiate(menuSkinItemPrefab, Vector3.zero, Quaternion.identity);
                // Naming the item after the skin is how DisplaySkin and SelectSkin find it again.
                menuSkinItem.name = skin.skinName;
                menuSkinItem.transform.SetParent(menuSkinsContent.transform);
                menuSkinItem.GetComponent<SkinItemUpdater>().SetData(skin, selectedSkin);
                menuSkinItem.transform.localScale = Vector3.one;//Fixes iOS editor weird unity bug
                menuSkinItems.Add(menuSkinItem);
            }

            DisplaySkin(displayedSkin);
            OnSkinUpdated();
        }

        public void DisplaySkin(string clickedName)
        {
            // First throws InvalidOperationException when no skin has this name.
            displayedSkinData = skins.First(s => s.skinName == clickedName);
            
            menuDisplayedSpinner.GetComponent<Image>().sprite = displayedSkinData.skinImage;
            purchaseButton.SetActive(!displayedSkinData.isPurchased);
            selectButton.SetActive(displayedSkinData.isPurchased);
            // Only the Button component is disabled when the player can't afford the skin, so the
            // purchase button stays visible but does not respond.
            purchaseButton.GetComponent<Button>().enabled = CanAffordCurrency(displayedSkinData.cost);

            foreach (var skin in skins)
            {
                var skinItem = menuSkinItems.First(si => si.name == skin.skinName);
                // Every item gets the clicked name so each can compare it with its own skin.
                skinItem.GetComponent<SkinItemUpdater>().SetData(skin, clickedName);
            }
        }


        public bool SelectSkin()
        {
            // Only owned skins can be selected; otherwise this returns false and nothing changes.
            if (!displayedSkinData.isPurchased)
                return false;

            string oldSkinName = displayedSkinData.skinName;
            selectedSkinData = displayedSkinData;
            TTPlayerPrefs.SetString("SelectedSkin", selectedSkinData.skinName);

            foreach (var skin in skins)
            {
                // oldSkinName holds the displayed skin's name, which is now also the selected one,
                // so only that skin ends up flagged selected.
                skin.isSelected = (skin.skinName == oldSkinName);
                GameObject skinItem = menuSkinItems.First(si => si.name == skin.skinName);
                skinItem.GetComponent<SkinItemUpdater>().SetData(skin, selectedSkinData.skinName);
            }

            OnSkinUpdated();

            return true;
        }


        public bool PurchaseSkin()
        {
            Debug.Log("PurchaseSin");
            // Owned or unaffordable skins are refused before any currency is taken.
            if (displayedSkinData.isPurchased || !CanAffordCurrency(displayedSkinData.cost))
                return false;

            // The flag must be set before SelectSkin, which returns false for unowned skins.
            displayedSkinData.isPurchased = true;
            PayCurrency(displayedSkinData.cost);//Charge the user - Skin(s) are unlocked with Coins
            TTPlayerPrefs.SetBool("IsSkinPurchased_" + displayedSkinData.skinName, true);//Persist unlocked skins
            SelectSkin();
            // Shown again as owned: the select button replaces the purchase button.
            DisplaySkin(displayedSkinData.skinName);

            // SelectSkin already raised the event, so a purchase notifies subscribers twice.
            OnSkinUpdated();
            return true;
        }

        public void RefreshSkin()
        {//After purchase need to update current data
            OnSkinUpdated();
        }


        #region Flow-Run-Handlers

        /// <summary>
        /// Every run-flow handler is empty, so skins react to no run state.
        /// </summary>
        public override void OnRunEnter() { }

        public override void OnRunStart() { }

        public override void OnRunEnd() { }

        public override void OnRunExit()
        {
        }

        public override void OnRunPause() { }

        public override void OnRunResume() { }

        public override void OnRunContinue() { }

        public override void OnRunLose() { }

        public override void OnRunStartSwitchLevel() { }

        public override void OnRunEndSwitchLevel() { }
        #endregion
	}

}
