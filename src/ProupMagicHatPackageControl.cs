/*
 * Panel whose close button, registered in Start, hides the panel by deactivating its own game
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProupMagicHatPackageControl : MonoBehaviour {

    public Button closePanel;
    // Use this for initialization
    void Start () {

        closePanel.onClick.AddListener(ClosePanel);
	}

    void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }

    void BuyGift()
    { 

    }
}
