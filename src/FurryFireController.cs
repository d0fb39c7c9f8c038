using UnityEngine;

/**
 * Animation d'effect feu au pied du powerup qui brule
 * */
public class FurryFireController : MonoBehaviour {

	/// <summary>
	/// Empty: the fire effect needs no script logic.
	/// </summary>
	void Start () {
	
	}
	
	void Update () {
	
	}
}
