/*
 * Hides the transition canvas and loads the scene at build index 1 asynchronously, polling each
 * frame until the load finishes. PlayVideoCoroutine plays intro.mp4 full screen and then takes the
 * same path.
 */
using UnityEngine;
using System.Collections;

public class StartVideo : MonoBehaviour {

    public static StartVideo instance = null;
    private bool launchLoader = false;

    public GameObject canvasTransition;

    public GameObject canvasLoader;

    public GameObject cameraScene;
    public GameObject eventSystem;

    public UnityEngine.UI.Text percentText;
    AsyncOperation loadLevel;

    public UnityEngine.UI.Image loaderImage;


    // Use this for initialization
    void Start () {

        Debug.LogWarning ("      _Polar Beard GAMELOADER >>> You can find the README.txt in Assets/StreamingAssets");
        instance = this;

        WaitForTest();
    }
    void Update()
    {
    }

    IEnumerator PlayVideoCoroutine()
    {
        Handheld.PlayFullScreenMovie ("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
        yield return new WaitForEndOfFrame();

        canvasTransition.SetActive (false);
        launchLoader = true;
        StartCoroutine(LoadNextLevel());
    }

    void WaitForTest()
    {
        canvasTransition.SetActive(false);
        StartCoroutine(LoadNextLevel());
    }

    IEnumerator LoadNextLevel() {
        // Build index 1 is the second scene listed in Build Settings. launchLoader is cleared only
        // after isDone reports that loading is complete.
        loadLevel = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);

        while (!loadLevel.isDone) {
            yield return null;

        }
        launchLoader = false;
        yield return loadLevel;
    }
}
