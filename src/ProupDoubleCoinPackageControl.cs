/*
 * Panel whose close button, hooked up in Start, hides the panel by deactivating its game object.
 */
using UnityEngine;
using UnityEngine.UI;
public class ProupDoubleCoinPackageControl : MonoBehaviour {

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
    { }
}
