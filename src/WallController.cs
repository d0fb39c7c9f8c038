/*
 * Tracks whether this wall is touching something: during contact it sets the left or right flag
 * according to the object's own name, and it clears both flags when any contact ends.
 */
using UnityEngine;

public class WallController : MonoBehaviour {
	private bool _isCollidingLeft;
	private bool _isCollidingRight;
	
	public bool IsCollidingLeft{
		get {return _isCollidingLeft;}
		set {_isCollidingLeft = value;}
	}
	
	public bool IsCollidingRight{
		get {return _isCollidingRight;}
		set {_isCollidingRight = value;}
	}
	
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
    }

    void OnCollisionStay2D(Collision2D collision)
    {
		if(this.name == "wall_left")
			_isCollidingLeft = true;
		if(this.name == "wall_right")
			_isCollidingRight = true;
    }

    void OnCollisionExit2D(Collision2D collision)
    {
		// Any exit clears both flags, even on a wall whose name matches neither.
		_isCollidingLeft = false;
		_isCollidingRight = false;
    }
}
