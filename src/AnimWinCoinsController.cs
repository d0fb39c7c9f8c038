/*
 * Hides its own object whenever EndAnimation is called.
 */
using UnityEngine;

public class AnimWinCoinsController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void EndAnimation()
    {
        gameObject.SetActive(false);
    }
}
