/*
 * Panel whose close button, wired in Start, simply deactivates the panel's game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProupConfirmPackageControl : MonoBehaviour {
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
