/*
 * Preloads three groups of GAF animation prefabs while the game controller reports environment
 * mode, and drops their texture references when it leaves that mode. Start finds the
 * GameController on canvas_game_2 and fills three lists of seven prefabs from the inspector
 * fields. The first time Update sees the mode on, it creates one hidden container and spreads the
 * cloning of the groups over three timed Invoke calls. When the mode is off, Update schedules the
 * three unloads, destroys the container and deactivates this object. OnEnable clears isDone, so
 * the next activation builds a fresh container.
 */
using UnityEngine;
using System.Collections.Generic;
using GAF.Core;
public class ResourcesManager : MonoBehaviour {

    public GameObject gaf1,gaf2,gaf3,gaf4,gaf5,gaf6,gaf7;
    public GameObject gaf8, gaf9, gaf10, gaf11, gaf12, gaf13, gaf14;
    public GameObject gaf15, gaf16, gaf17, gaf18, gaf19, gaf20, gaf21;
    public List<GameObject> listGAF1, listGAF2, listGAF3;
    public GameObject container;
    GameObject GAFContainer;
    GameObject _gc;
    GameController _gameController;
    /// <summary>
    /// True once this activation's container has been created, which keeps Update from building it
    /// every frame.
    /// </summary>
    bool isDone;
	// Use this for initialization
	void Start () {
        _gc = GameObject.Find("canvas_game_2");
        _gameController = _gc.GetComponent<GameController>();
        isDone = false;
        #region AddRes

        listGAF1.Add(gaf1);
        listGAF1.Add(gaf2);
        listGAF1.Add(gaf3);
        listGAF1.Add(gaf4);
        listGAF1.Add(gaf5);
        listGAF1.Add(gaf6);
        listGAF1.Add(gaf7);

        listGAF2.Add(gaf8);
        listGAF2.Add(gaf9);
        listGAF2.Add(gaf10);
        listGAF2.Add(gaf11);
        listGAF2.Add(gaf12);
        listGAF2.Add(gaf13);
        listGAF2.Add(gaf14);

        listGAF3.Add(gaf15);
        listGAF3.Add(gaf16);
        listGAF3.Add(gaf17);
        listGAF3.Add(gaf18);
        listGAF3.Add(gaf19);
        listGAF3.Add(gaf20);
        listGAF3.Add(gaf21);
        #endregion
        // Cancels by name any unload still pending.
        CancelInvoke("Unload1");
        CancelInvoke("Unload2");
        CancelInvoke("Unload3");
    }

    // Update is called once per frame
    void Update()
    {
        if (_gameController.isEnvironnementController)
        {
            gameObject.SetActive(true);
            if (!isDone)
            {
                GAFContainer = GameObject.Instantiate(container);
                GAFContainer.transform.SetParent(gameObject.transform);
                // The three groups are staggered at 0.1, 0.25 and 0.4 seconds, so the cloning cost
                // is spread out over time.
                Invoke("Load1", 0.1f);
                Invoke("Load2", 0.25f);
                Invoke("Load3", 0.4f);
                // Clones parented under this inactive container stay inactive in the hierarchy.
                GAFContainer.SetActive(false);
                isDone = true;
            }
        }
        if (!_gameController.isEnvironnementController)
        {
            CancelInvoke("Load1");
            CancelInvoke("Load2");
            CancelInvoke("Load3");
            Invoke("Unload1", 0.1f);
            Invoke("Unload2", 0.2f);
            Invoke("Unload3", 0.3f);
            Destroy(GAFContainer);
            gameObject.SetActive(false);
        }
    }

    void Load1()
    {
        foreach (GameObject go in listGAF1)
        {
            GameObject clone = GameObject.Instantiate(go);
            clone.transform.SetParent(GAFContainer.transform);
        }
    }
    void Load2()
    {
        foreach (GameObject go in listGAF2)
        {
            GameObject clone = GameObject.Instantiate(go);
            clone.transform.SetParent(GAFContainer.transform);
        }
    }
    void Load3()
    {
        foreach (GameObject go in listGAF3)
        {
            GameObject clone = GameObject.Instantiate(go);
            clone.transform.SetParent(GAFContainer.transform);
        }
    }
    void Unload1()
    {
        foreach (GameObject go in listGAF1)
        {
            // Acts on the prefab, not on a clone, so each prefab's first child must carry a
            // GAFMovieClip.
            go.transform.GetChild(0).GetComponent<GAFMovieClip>().asset.dropLoadedTexturesReferences();
        }
    }
    void Unload2()
    {
        foreach (GameObject go in listGAF2)
        {
            go.transform.GetChild(0).GetComponent<GAFMovieClip>().asset.dropLoadedTexturesReferences();
        }
    }
    void Unload3()
    {
        foreach (GameObject go in listGAF3)
        {
            go.transform.GetChild(0).GetComponent<GAFMovieClip>().asset.dropLoadedTexturesReferences();
        }
    }

    private void OnEnable()
    {
        isDone = false;
    }

}
