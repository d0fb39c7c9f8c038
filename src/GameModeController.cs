/*
 * Shows a game mode name in upper case on the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeController : MonoBehaviour
{
    void Start ()
	{
	}

    public void InitWithName (string name)
    {
        GetComponent<Text>().text = name.ToUpper();
    }
}
