/*
 * Runs the pause menu. OnEnable refreshes the mute buttons, plays the open animation and, 0.25 s
 * later through Utils.WaitForRealTime, tells the missions panel that opening is complete. Each
 * exit button sets the _isAnimClose, _isReplay and _isQuit flags and then triggers "PauseClose".
 * PanelPauseAnimFirstFrame reads those flags to decide which MenuController exit to call. The
 * music and sound values are the same config fields OptionsController toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;

public class PauseGameController : MonoBehaviour 
{
	public Text title;
	public Text titleMissions;
	public Button btMusic;
	public Button btSound;
	public Button btLang;
	public Button btHome;
	public Button btReplay;

	public GameObject popupQuitConfirm;

	public MissionsController missionsController;

	/// <summary>
	/// Found by object name in Start; the quit confirmation and PanelPauseAnimFirstFrame both call
	/// into it.
	/// </summary>
	MenuController _menu;
	
	Animator _animator;
	bool _isAnimClose;
	bool _isReplay;
	bool _isQuit;


	void Awake()
	{
		_animator = GetComponent<Animator>();
	}
	
	void Start() 
	{
		_menu = GameObject.Find("canvas_ui_menu").GetComponent<MenuController>();

		if (btLang != null) {
			btLang.gameObject.SetActive (false);
		}

		UpdateTexts();
	}
	
	void OnEnable()
	{
		UpdateButton(btMusic, (Singleton<GameMain>.Instance.config.playerPrefsKeyMusic == 1) ? "off" : "on");
		UpdateButton(btSound, (Singleton<GameMain>.Instance.config.playerPrefsKeySound == 1) ? "off" : "on");
		UpdateButton(btLang, Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage.ToLower());

		StartCoroutine(LaunchMissionsAnim());
				
		// Clearing the flag means a PanelPauseAnimFirstFrame call made during opening does
		// nothing.
		_isAnimClose = false;
		_animator.SetTrigger("PauseOpen");
	}

	IEnumerator LaunchMissionsAnim()
	{
		yield return StartCoroutine(Utils.WaitForRealTime(.25f));
		
		missionsController.AnimOpenCompleted(true);
	}

    #region Buttons
    
	public void MusicClicked()
	{
		// A stored 1 means muted: 0 becomes 1, and any other value becomes 0.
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
            if (Constants.enableLanguages[i].ToString() == prefLanguage)
            {
                // Moves to the next enabled language, wrapping from the last back to index 0; if
                // no entry matches, the language is left unchanged.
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
        // The missions panel is resynced too, so its texts follow the new language.
        missionsController.Synchronize();
    }

	public void HomeClicked()
	{
		popupQuitConfirm.SetActive(true);
	}

	public void HomeClickedConfirm()
	{
		// Quitting is split: QuitPauseToHomeStart runs now, and QuitPauseToHomeFinish runs later
		// from PanelPauseAnimFirstFrame because _isQuit is set.
		popupQuitConfirm.GetComponent<PopupQuit>().ClosePopup(false);

		_menu.QuitPauseToHomeStart();

		_isAnimClose = true;
		_isReplay = false;
		_isQuit = true;
		_animator.SetTrigger("PauseClose");

		HelperGameAnalytics.NewDesignEvent("pause:homeClicked:confirm");
	}

	public void HomeClickedCancel()
	{
		popupQuitConfirm.GetComponent<PopupQuit>().ClosePopup(true);

		HelperGameAnalytics.NewDesignEvent("pause:homeClicked:cancel");
	}

	public void ReplayClicked()
	{
		_isAnimClose = true;
		_isReplay = true;
		_isQuit = false;
		
		// The loader starts before the close animation plays; the restart itself is routed through
		// PanelPauseAnimFirstFrame.
		GameObject.Find("canvas_game_2").GetComponent<GameController>().StartLoader();
		_animator.SetTrigger("PauseClose");

		HelperGameAnalytics.NewDesignEvent("pause:replayClicked");
	}

	public void PlayClicked()
	{
		_isAnimClose = true;
		_isReplay = false;
		_isQuit = false;
		_animator.SetTrigger("PauseClose");
    }
    #endregion

    public void PanelPauseAnimFirstFrame()
	{
		// Replay takes priority over quit, and with neither flag set, play resumes; nothing
		// happens unless a close was requested.
		if (_isAnimClose) 
		{
			if (_isReplay) 
			{
				_menu.QuitPauseToRestartGame();
			}
			else if (_isQuit) 
			{
				_menu.QuitPauseToHomeFinish();
			}
			else 
			{
				_menu.QuitPauseToGame();
			}
		}
	}

	void UpdateButton(Button bt, string state)
	{
		Image image = bt.GetComponent<Image>();
		string spriteName = image.sprite.name;
		// Keeps everything up to the last hyphen and appends state; a name with no hyphen is
		// replaced by state alone.
		spriteName = spriteName.Substring(0, spriteName.LastIndexOf("-") + 1) + state;

		Sprite sprite = null;
		HelperAtlas.instance.AllSprites.TryGetValue(spriteName, out sprite);
		image.sprite = sprite;
	}

	void UpdateTexts()
	{
		title.text = Localization.GetText("ui.pauseTitle").ToUpper();
		titleMissions.text = Localization.GetText("ui.pauseCurrentMissions").ToUpper();
		
		btHome.GetComponentInChildren<Text>().text = Localization.GetText("ui.pauseHome").ToUpper();
		btMusic.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsMusic").ToUpper();
		btSound.GetComponentInChildren<Text>().text = Localization.GetText("ui.optionsSounds").ToUpper();
		btReplay.GetComponentInChildren<Text>().text = Localization.GetText("ui.pauseReplay").ToUpper();
		
		GetComponent<HelperTexts>().UpdateAllTexts();
	}
}
