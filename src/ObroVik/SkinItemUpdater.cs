using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    /// <summary>
    /// One item of the skins menu: the skin's image, a highlight when it is the named skin and a
    /// lock while it is not bought. Its button displays the skin.
    /// </summary>
    public class SkinItemUpdater : MonoBehaviour
    {
        public Image image;
        public GameObject highlight;
        public GameObject lockIcon;

        string skinName;

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(Clicked);
        }

        public void SetData(SkinData skin, string name)
        {
            skinName = skin.skinName;
            image.sprite = skin.skinImage;
            highlight.SetActive(skin.skinName == name);
            lockIcon.SetActive(!skin.isPurchased);
        }

        void Clicked()
        {
            TTBehaviour.skinsManager.DisplaySkin(skinName);
        }
    }
}
