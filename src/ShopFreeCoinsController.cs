/*
 * Shows the free-coins grid and pays pending rewards that were stored in the config. Awake copies
 * the coin animation object into a static field so the static CheckFreeReward can show it. Start
 * builds one item per Constants.freeCoins entry and registers each item's action text with
 * helperTexts. Rewards are checked again whenever the app resumes from pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopFreeCoinsController : MonoBehaviour {
    public GameObject prefab;
    public GameObject contentContainer;
    public GameObject popupNoInternet;
    public Text title;
    public HelperTexts helperTexts;
    public GameObject earningCoinsAnim;
    private static GameObject earningCoins;

    void Awake() {
        // The static field holds the animation of the most recently awakened instance;
        // CheckFreeReward depends on it being set.
        earningCoins = earningCoinsAnim;
    }

    private void OnApplicationPause(bool pauseStatus) {
        // Runs on resume only, when pauseStatus is false, so rewards earned while the app was in
        // the background are paid on return.
        if (!pauseStatus) {
            CheckFreeReward();
        }
    }

    void Start() {
        GridLayoutGroup contentContainerLayout = contentContainer.GetComponent<GridLayoutGroup>();
        // ratio uses the inspector's column count before it is set to 3; with 3 there, a 1920-wide
        // landscape screen gives cells 1920*0.38/3 = 243.2 pixels square.
        float ratio = 1f / contentContainerLayout.constraintCount;

        float itemSize;
        if (Constants.isVertical) {
            contentContainerLayout.constraintCount = 3;
            itemSize = Screen.width * ratio;
        } else {
            contentContainerLayout.constraintCount = 3;
            itemSize = Screen.width * 0.38f * ratio;
        }

        contentContainerLayout.cellSize = new Vector2(itemSize, itemSize);

        int index = 0;
        // The texts array is sized to the data count and filled in the same order the items are
        // created.
        helperTexts.texts = new Text[Constants.freeCoins.Length];
        foreach (FreeCoinsData datas in Constants.freeCoins) {
            GameObject gameobj = Instantiate(prefab);
            gameobj.transform.SetParent(contentContainer.transform);
            FreeCoinsItemController item = gameobj.GetComponent<FreeCoinsItemController>();
            item.InitWithDatas(datas);
            helperTexts.texts[index++] = item.actionValue;
        }
    }

    void OnEnable() {
        title.text = Localization.GetText("ui.shopFreeCoinsTitle").ToUpper();
    }

    /// <summary>
    /// Each of the five reward keys is paid only when positive and is then set to -1, so a stored
    /// 100 credits 100 coins once; keys at 0 or below are skipped.
    /// </summary>
    public static void CheckFreeReward() {
        int reward = Singleton<GameMain>.Instance.config.playerPrefsKeyFacebookReward;
        if (reward > 0) {
            EventManager.UpdateCoin(reward, true, UpdateCoinType.offerwall);
            earningCoins.SetActive(true);
            Singleton<GameMain>.Instance.config.playerPrefsKeyFacebookReward = -1;
        }

        reward = Singleton<GameMain>.Instance.config.playerPrefsKeyTwitterReward;
        if (reward > 0) {
            EventManager.UpdateCoin(reward, true, UpdateCoinType.offerwall);
            earningCoins.SetActive(true);
            Singleton<GameMain>.Instance.config.playerPrefsKeyTwitterReward = -1;
        }

        reward = Singleton<GameMain>.Instance.config.playerPrefsKeyYouTubeReward;
        if (reward > 0) {
            EventManager.UpdateCoin(reward, true, UpdateCoinType.offerwall);
            earningCoins.SetActive(true);
            Singleton<GameMain>.Instance.config.playerPrefsKeyYouTubeReward = -1;
        }
        
        reward = Singleton<GameMain>.Instance.config.playerPrefsKeyShareReward;
        if (reward > 0) {
            EventManager.UpdateCoin(reward, true, UpdateCoinType.offerwall);
            earningCoins.SetActive(true);
            Singleton<GameMain>.Instance.config.playerPrefsKeyShareReward = -1;
        }
        
        reward = Singleton<GameMain>.Instance.config.playerPrefsKeyLinkStoreReward;
        if (reward > 0) {
            EventManager.UpdateCoin(reward, true, UpdateCoinType.offerwall);
            earningCoins.SetActive(true);
            Singleton<GameMain>.Instance.config.playerPrefsKeyLinkStoreReward = -1;
        }
    }

    /// <summary>
    /// Waits delay seconds, then credits the reward as an offerwall payment and shows the coin
    /// animation.
    /// </summary>
    private static System.Collections.IEnumerator CollectFreeReward(int reward, float delay) {
        yield return new WaitForSeconds(delay);
        EventManager.UpdateCoin(reward, true, UpdateCoinType.offerwall);
        earningCoins.SetActive(true);
    }

    public void DisplayNoInternetPopup() {
        popupNoInternet.SetActive(true);
    }
}
