/*
 * Drives one free-coins shop tile. InitWithDatas stores a FreeCoinsData, picks the icon sprite,
 * and writes the coin label and localized action title. ItemClicked first checks the connection,
 * then opens a social page, the share flow or the store page according to the id. The six reward
 * properties read and write fields on the shared GameMain config. A zero value lets the next click
 * store the tile's coin count there and send an analytics event, and a nonzero value skips both on
 * later clicks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreeCoinsItemController : MonoBehaviour
{
    public Image icon;
    public Text coinsValue;
    public Text actionValue;

	public int facebookReward
	{
		get{ return Singleton<GameMain>.Instance.config.playerPrefsKeyFacebookReward; }
		set{ Singleton<GameMain>.Instance.config.playerPrefsKeyFacebookReward = value; }
	}
	public int twiterReward
	{
		get{ return Singleton<GameMain>.Instance.config.playerPrefsKeyTwitterReward; }
		set{ Singleton<GameMain>.Instance.config.playerPrefsKeyTwitterReward = value; }
	}
	public int youtubeReward
	{
		get{ return Singleton<GameMain>.Instance.config.playerPrefsKeyYouTubeReward; }
		set{ Singleton<GameMain>.Instance.config.playerPrefsKeyYouTubeReward = value; }
	}
	public int shareReward
	{
		get{ return Singleton<GameMain>.Instance.config.playerPrefsKeyShareReward; }
		set{ Singleton<GameMain>.Instance.config.playerPrefsKeyShareReward = value; }
	}
	public int linkStore
	{
		get{ return Singleton<GameMain>.Instance.config.playerPrefsKeyLinkStoreReward; }
		set{ Singleton<GameMain>.Instance.config.playerPrefsKeyLinkStoreReward = value; }
	}
	public int websiteReward
	{
		get{ return Singleton<GameMain>.Instance.config.playerPrefsKeyWebsiteReward; }
		set{ Singleton<GameMain>.Instance.config.playerPrefsKeyWebsiteReward = value; }
	}

	void Start ()
	{
	}

	#region Facebook tracking

	/// <summary>
	/// Cleared by OpenFacebookPage before it opens the app link, set by OnApplicationPause, and
	/// read once the coroutine's one-second wait is over.
	/// </summary>
	bool _leftApp;

	/// <summary>
	/// Any call sets the flag, so a pause during OpenFacebookPage's wait counts as the app link
	/// having opened.
	/// </summary>
	void OnApplicationPause()
	{
		_leftApp = true;
	}

	#endregion

	#region GameObject.OnEnable/OnDisable

	/// <summary>
	/// Runs before InitWithDatas on a new tile; FreeCoinsData is a struct, so UpdateTexts and
	/// AddListeners then read its defaults, and InitWithDatas sets the texts again.
	/// </summary>
	void OnEnable()
	{
		AddListeners();
		UpdateTexts();
	}

	void OnDisable()
	{
		RemoveListeners();
	}

	#endregion

    FreeCoinsData _datas;

    public void InitWithDatas(FreeCoinsData datas)
    {
        _datas = datas;

        Sprite s = null;
        // TryGetValue leaves s null when the key is missing, so the icon's sprite is cleared
        // rather than left from an earlier use.
        HelperAtlas.instance.AllSprites.TryGetValue("shop-itemFreeCoins-icon-" + datas.name, out s);
        icon.sprite = s;

        // A value of 50 shows "+50", while zero or a negative count shows "+++".
        coinsValue.text = "+" + (_datas.coins > 0 ? _datas.coins.ToString() : "++") ;

        UpdateTexts();

        AddListeners();


        // Id 6 is the video tile in ItemClicked, and its Animator is switched on only here.
        if (_datas.id == 6)
        {
            GetComponent<Animator>().enabled = true;
        }
    }

    void UpdateTexts()
    {
        // A name of "twitter" looks up "ui.twitterButtonTitle", and the result is shown in upper
        // case.
        actionValue.text = Localization.GetText("ui." + _datas.name + "ButtonTitle").ToUpper();
    }

    void AddListeners()
    {
        if (_datas.id == 6)
        {
        }
    }

    void RemoveListeners()
    {
        if (_datas.id == 6)
        {
        }
    }

    public void ItemClicked()
    {
        if (GameLoader.instance.CheckInternetConnection())
        {
            switch(_datas.id)
            {
                case 1:     //  Facebook
                {
                    // The coroutine runs for about a second, but the reward below is stored in
                    // this same call, before the page has opened.
                    StartCoroutine(OpenFacebookPage());
                    if (facebookReward == 0)
					{
						facebookReward = _datas.coins;
                        HelperGameAnalytics.NewDesignEvent("offerwall:facebookClicked");
                    }
                }
                    break;
                case 2:     //  Twitter
                {
					Application.OpenURL("https://twitter.com/examplegamestudio");
                    if (twiterReward == 0)
					{
						twiterReward = _datas.coins;
                        HelperGameAnalytics.NewDesignEvent("offerwall:twitterClicked");
                    }
                }
                    break;
                case 3:     //  YouTube
                {
										Application.OpenURL ("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
                    if (youtubeReward == 0)
					{
						youtubeReward = _datas.coins;
                        HelperGameAnalytics.NewDesignEvent("offerwall:youtubeClicked");
                    }
                }
                    break;
                case 4:     //  Share
                {
                    HelperSharing.AttachScreenShot(false);
                    HelperSharing.ShareClicked(false, false);
                    if (shareReward == 0)
					{
						shareReward = _datas.coins;
                        HelperGameAnalytics.NewDesignEvent("offerwall:shareClicked");
                    }
                }
                    break;
                case 5:     //  Rate
                {
											Application.OpenURL ("https://play.google.com/store/apps/details?id=com.examplegamestudio.tanoojump&hl=fr");
                    if (linkStore == 0)
					{
						linkStore = _datas.coins;
                        HelperGameAnalytics.NewDesignEvent("offerwall:rateClicked");
                    }
                }
                    break;
                case 6:     //  Video
                {
                    // The video tile sends its event on every click and stores no reward.
                    HelperGameAnalytics.NewDesignEvent("offerwall:supersonicClicked");
                    // Just display the button ATM
                }
                    break;
                default:
                {
                    // Unknown ids only log an error, so no page opens and nothing is stored.
                    Debug.LogError("ERROR FREE COINS ID : " + _datas.id);
                }
                    break;
            }
        }
        else
        {
            // When offline, nothing is opened or stored, and the popup comes from the nearest
            // ShopFreeCoinsController on this object or its parents.
            GetComponentInParent<ShopFreeCoinsController>().DisplayNoInternetPopup();
        }
    }

    /// <summary>
    /// Tries the app URL first and waits one second of scaled game time. If no pause arrived in
    /// that time, it opens the web page instead.
    /// </summary>
    IEnumerator OpenFacebookPage()
    {
		// Clearing the flag first means a pause from before this call cannot hide a failed app
		// launch.
		_leftApp = false;
		Application.OpenURL ("fb://page/000000000000000");

        yield return new WaitForSeconds(1);

        if (_leftApp)
        {
            _leftApp = false;
        }
        else
        {
			Application.OpenURL ("https://www.facebook.com/examplegamestudio");
        }
    }
}
