/*
 * Runs the options panel. It toggles music, sound, step-by-step tutorial and controls values kept
 * on GameMain's config, cycles the language, and builds a swipeable tutorial from every sprite
 * under ui/images/tuto/. OnEnable runs before Start, so it has already set _scrollSnap by the time
 * Start subscribes to its pagination. OnEnable reapplies the mute state from config each time the
 * panel appears and rewinds the tutorial to page 0. Toggle buttons show their state by swapping
 * the sprite-name suffix after the last hyphen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;
using System.Collections;

public class OptionsController : MonoBehaviour 
{
	public GameObject tutoComponentPrefab;
	public GameObject tutoPanel;
	public GameObject tutoPanelContent;

	public Text title;
	public Button btMusic;
	public Button btSound;
	public Button btLang;
	public Button btTutoGame;
	public Button btRestore;
    public Button btControls;
    public Text version;

	/// <summary>
	/// Holds one description Text per tutorial page, in sprite order; UpdateTexts fills it by
	/// index.
	/// </summary>
	ArrayList _tutoDescriptions;
	ScrollRectSnap _scrollSnap;
	HelperTexts _helperTextsTuto;

	
	void Start() 
	{
		// CreateTuto must come first, because UpdateTexts loops over _tutoDescriptions, which
		// CreateTuto creates.
		CreateTuto();
		UpdateTexts();
		
		_scrollSnap.pagination.onLastPage += OnTutorialComplete;

		if (btLang != null) {
			btLang.gameObject.SetActive (false);
		}
		if (btRestore != null) {

			btRestore.gameObject.SetActive (false);
		}
	}

	void OnEnable()
	{
		// A stored value of 1 means muted, so the button shows "off"; any other value unmutes it.
		int music = Singleton<GameMain>.Instance.config.playerPrefsKeyMusic;
		Singleton<SoundManager>.Instance.SetMusicMute(music == 1 ? true : false);
		UpdateButton(btMusic, (music == 1) ? "off" : "on");

		int sound = Singleton<GameMain>.Instance.config.playerPrefsKeySound;
		Singleton<SoundManager>.Instance.SetSoundMute(sound == 1 ? true : false);
		UpdateButton(btSound, (sound == 1) ? "off" : "on");

		UpdateButton(btLang, Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage.ToLower());

		int tutostepbystep = Singleton<GameMain>.Instance.config.playerPrefsKeyTutoStepByStep;
		UpdateButton(btTutoGame, (tutostepbystep == 1) ? "off" : "on");

		_scrollSnap= tutoPanel.GetComponent<ScrollRectSnap>();
		_scrollSnap.GoToComponentId(0);
	}
	
	public void MusicClicked()
	{
		// Flips the stored value: 0 becomes 1, and any other value becomes 0.
		int music = (Singleton<GameMain>.Instance.config.playerPrefsKeyMusic == 0) ? 1 : 0;
		Singleton<GameMain>.Instance.config.playerPrefsKeyMusic = music;
		Singleton<SoundManager>.Instance.SetMusicMute(music == 1 ? true : false);
		UpdateButton(btMusic, (music == 1) ? "off" : "on");
	}

	public void SoundClicked()
	{
		int sound = (Singleton<GameMain>.Instance.config.playerPrefsKeySound == 0) ? 1 : 0;
		Singleton<GameMain>.Instance.config.playerPrefsKeySound = sound;
		Singleton<SoundManager>.Instance.SetSoundMute(sound == 1 ? true : false);
		UpdateButton(btSound, (sound == 1) ? "off" : "on");
	}

    public void LangClicked()
    {
        string prefLanguage = Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage;
        
        int l = Constants.enableLanguages.Length;
        for (int i = 0; i < l; i++)
        {
            // Finds the current language and moves to the next one, wrapping at the end. With 3
            // languages and the current one at index 2, ++i gives 3, which is >= 3, so i becomes
            // 0. If no entry matches, the preference stays the same, but the texts below are still
            // refreshed.
            if (Constants.enableLanguages[i].ToString() == prefLanguage)
            {
                if (++i >= l)
                {
                    i = 0;
                }

                Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage = Constants.enableLanguages[i].ToString();

                UpdateButton(btLang, Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage.ToLower());

                break;
            }
        }

        Localization.Synchronize();
        UpdateTexts();
        if (_helperTextsTuto)
            _helperTextsTuto.UpdateAllTexts();
    }

	public void TutoGameClicked()
	{
		// The opposite of the music toggle: 1 becomes 0, and any other value becomes 1.
		int tutoStepByStep = (Singleton<GameMain>.Instance.config.playerPrefsKeyTutoStepByStep == 1) ? 0 : 1;
		Singleton<GameMain>.Instance.config.playerPrefsKeyTutoStepByStep = tutoStepByStep;
		UpdateButton(btTutoGame, (tutoStepByStep == 1) ? "off" : "on");
	}
    public void ControlsGameClicked()
    {
        // Any nonzero value counts as on and is stored as 0; 0 is stored as 1. The label then
        // shows the raw stored number after the localized name, ending in " : 0" or " : 1".
        bool isControlsOn = (Singleton<GameMain>.Instance.config.playerPrefsKeyControls == 0) ? false : true;

        Singleton<GameMain>.Instance.config.playerPrefsKeyControls = (isControlsOn == true) ? 0 : 1;
      

        btControls.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsControls").ToUpper() + " : " + Singleton<GameMain>.Instance.config.playerPrefsKeyControls;
    }

    public void RestoreClicked()
    {
    }

	/// <summary>
	/// Keeps the sprite name up to and including its last hyphen and appends state, so "x-on" with
	/// "off" becomes "x-off". A name with no hyphen gives index -1 + 1 = 0 and is replaced entirely
	/// by state. A failed lookup leaves sprite null.
	/// </summary>
	void UpdateButton(Button bt, string state)
	{
		Image image = bt.GetComponent<Image>();
		string spriteName = image.sprite.name;
		spriteName = spriteName.Substring(0, spriteName.LastIndexOf("-") + 1) + state;

		Sprite sprite = null;
		HelperAtlas.instance.AllSprites.TryGetValue(spriteName, out sprite);
			
		image.sprite = sprite;
	}

	/// <summary>
	/// Creates one tutorial component per sprite and registers its Text in both _tutoDescriptions
	/// and _helperTextsTuto.texts at the same index.
	/// </summary>
	void CreateTuto()
	{
		_tutoDescriptions = new ArrayList();
		
		Sprite[] sprites = Resources.LoadAll<Sprite>("ui/images/tuto/");
		
		if(_helperTextsTuto == null)
			_helperTextsTuto = tutoPanelContent.GetComponent<HelperTexts>();
		
		_helperTextsTuto.texts = new Text[sprites.Length];
		
		int count = 0;
		
		GameObject[] tutoComps = new GameObject[sprites.Length];
		
		foreach (Sprite sprite in sprites) 
		{
			GameObject component = GameObject.Instantiate(tutoComponentPrefab);
			component.transform.SetParent(tutoPanelContent.transform);
			
			RectTransform rectTransform = component.GetComponent<RectTransform>();
			// Each page is offset by its index times 45% of the screen width; on a 1000-pixel-wide
			// screen, page 2 sits at 900.
			rectTransform.offsetMax = new Vector2(count*(Screen.width*.45f), 0);
			rectTransform.offsetMin = new Vector2(count*(Screen.width*.45f), 0);
			rectTransform.localScale = Vector3.one;
			
			Image image = component.GetComponentInChildren<Image>();
			image.sprite = sprite;
			
			Text text = component.GetComponentInChildren<Text>();
			_tutoDescriptions.Add(text);
			
			tutoComps.SetValue(component, count);
			
			_helperTextsTuto.texts[count] = text;
			
			
			count++;
		}
		
		_helperTextsTuto.UpdateAllTexts();
		
		ScrollRectSnap snap = tutoPanel.GetComponent<ScrollRectSnap>();
		snap.InitWithComponents(tutoComps);
	}

	/// <summary>
	/// Pagination clears onLastPage after calling it, so this event is recorded once per
	/// subscription.
	/// </summary>
	void OnTutorialComplete(int page)
	{
		HelperGameAnalytics.NewDesignEvent("options:tutoCompleted");
	}

	void UpdateTexts()
	{
		title.text = Localization.GetText("ui.optionsTitle").ToUpper();
		btMusic.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsMusic").ToUpper();
		btSound.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsSounds").ToUpper();
		btLang.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsLanguage").ToUpper();
		btTutoGame.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsTuto").ToUpper();
		btRestore.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsRestore").ToUpper();
		
		// Localization keys are 1-based: index 0 reads "ui.tutoDescription1".
		for (int i=0; i<_tutoDescriptions.Count; i++) 
		{
			(_tutoDescriptions[i] as Text).text = Localization.GetText("ui.tutoDescription" + (i+1)).ToUpper();
		}

		
		version.text = (Localization.GetText("ui.optionsVersion").ToUpper() + " : " + Application.version);
		
		GetComponent<HelperTexts>().UpdateAllTexts(); 
	}


	public void ResetClicked()
	{
		PlayerPrefs.DeleteAll();
		// Passes 10000 minus the coin count the config reports, so the coin update aims to leave a
		// balance of 10000; with 2500 coins, 7500 is passed.
		EventManager.UpdateCoin(10000 - Singleton<GameMain>.Instance.config.playerPrefsKeyCoins, false, UpdateCoinType.game);
        
	}
}
