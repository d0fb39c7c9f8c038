/*
 * Links a particle effect to the GameController on "canvas_game_2". Each frame it destroys itself
 * when isEnvironnementController is false, and otherwise shows its ParticleRenderer only while
 * isModeEnded is true.
 */
using UnityEngine;

/**
 * Script qui gere les luciole (effet de particule de poussière/flouté) dans le jeu
 * */
public class FireflyController : MonoBehaviour
{
    private GameController _gameController;
    private GameObject _gc;

	void Start ()
    {
        _gc = GameObject.Find("canvas_game_2");
        _gameController = _gc.GetComponent<GameController>();
	}

	void Update ()
    {
        if (!_gameController.isEnvironnementController)
        {
            Destroy(gameObject);
        }
        if (_gameController.isModeEnded)
        {
            gameObject.GetComponent<ParticleRenderer>().enabled = true;
        }
        if (!_gameController.isModeEnded)
        {
            gameObject.GetComponent<ParticleRenderer>().enabled = false;
        }
    }

}
