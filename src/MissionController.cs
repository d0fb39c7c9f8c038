/*
 * Drives one mission row of the UI. Setting Mission loads that mission's saved progress, fills the
 * description, counter and gauge, and chooses between the check mark and the skip-cost panel.
 * Progress is stored in one config string of "id:value" pairs joined by '#'. GetCurrentValue
 * parses that string and SaveCurrentValue rewrites it. AddValueMission and UpdateValueMission
 * change progress, clamp it, save it and, on completion, send a notification to the
 * "hud_mission_completed" object. Awake must run before Mission is set, because it finds the
 * tagged child components that the update methods write to.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MissionController : MonoBehaviour {

	public GameObject check;
	public GameObject cost;
	public Text costTitle;
	public Text costValue;

	private Text _description;
	private Text _counter;
	/// <summary>
	/// Filled Image showing progress; UpdateValueText sets its fillAmount to current divided by
	/// target.
	/// </summary>
	private Image _jauge;		
	private Image _iconState;
	private Animator _animator;
	/// <summary>
	/// Set when progress reaches the target during play; EndAnimOpen consumes it to play the check
	/// animation and sound once, then clears it.
	/// </summary>
	private bool _isMissionWinInTheGame;
	/// <summary>
	/// Picks the clip in soundMissionUI to play, so it must be below that array's length.
	/// </summary>
	private int _index;
	public AudioClip[] soundMissionUI;
	private MissionData _mission;
	private int _currentValue;	
	private bool _isUnlockable;

	public Text UITextDescription {get{return _description;}}
	public bool IsMissionWinInTheGame { get{return _isMissionWinInTheGame;} set{_isMissionWinInTheGame=value;}}
	public int Index {set{_index=value;}}
	public MissionData Mission { 
		get{return _mission;} 
		set{
			_mission = value;
			_currentValue = GetCurrentValue();
			UpdateDescriptionText();
			UpdateValueText();
			bool isMissionCompleted = IsMissionCompleted();
			// When unlockable, a completed mission shows the check and an unfinished one shows the
			// skip cost; otherwise the check is shown whatever the progress.
			if (_isUnlockable == true) {
				check.SetActive (isMissionCompleted);
				cost.SetActive (!isMissionCompleted);
			} else {
				check.SetActive (true);
				cost.SetActive (false);
			}
			if(isMissionCompleted){
				ChangeIconState();
			}
		}
	}

	public int CurrentValue{get{return _currentValue;}}
	public bool IsUnlockable{set{_isUnlockable = value;}}

    private void Awake(){
		_animator = GetComponent<Animator>();

		_isMissionWinInTheGame = false;

		// Children are matched by tag; if several share a tag the last one found is kept, and a
		// missing tag leaves the field null.
		Text[] texts = GetComponentsInChildren<Text>();
		foreach (Text t in texts) {
			if(t.tag == "MissionDescription"){
				_description = t;
			}else if (t.tag == "MissionCounter"){
				_counter = t;
			}
		}

		Image[] images = GetComponentsInChildren<Image>();
		foreach (Image img in images) {
			if(img.tag == "MissionJauge"){
				_jauge = img;
			}else if (img.tag == "MissionIconState"){
				_iconState = img;
			}
		}
	}

	void OnEnable(){
		UpdateDescriptionText();
	}

	void UpdateDescriptionText(){
        _description.text = Localization.GetTextWithValues("ui.missionDescription" + _mission.missionTypeID, _mission.missionValue);  
	}

	void UpdateValueText(){
		_counter.text = _currentValue + "/" + _mission.missionValue;

		// The float cast avoids integer division: 3 of 10 gives a fill of 0.3 rather than 0.
		_jauge.fillAmount = (float)_currentValue / _mission.missionValue;

		costTitle.text = Localization.GetText("ui.missionSkip").ToUpper();
		costValue.text = 200.ToString();
	}

	/// <summary>
	/// Scans the '#'-separated "id:value" pairs for this mission's ID; with "4:2#7:5" and missionID
	/// 7 it returns 5, and an absent ID returns 0.
	/// </summary>
	int GetCurrentValue(){
		string missionsValues = GameMain.Instance.config.playerPrefsKeyMissionsValues;

		string[] arrayValues = missionsValues.Split('#');

		foreach (string s in arrayValues) {

			string[] arrayMissionCurrentValue = s.Split(':');
			if(int.Parse(arrayMissionCurrentValue[0]) == _mission.missionID){
				
				return int.Parse(arrayMissionCurrentValue[1]);
			}
		}
		return 0;
	}

	/// <summary>
	/// Rebuilds the string entry by entry and replaces only the matching entry's value; an ID not
	/// already present is not added.
	/// </summary>
	void SaveCurrentValue(){

		if(GameMain.Instance == null){
			return;
		}

		string missionsValues = GameMain.Instance.config.playerPrefsKeyMissionsValues;
		
		string[] arrayValues = missionsValues.Split('#');
		string final = string.Empty;

		foreach (string s in arrayValues) {

			
			string[] arrayMissionCurrentValue = s.Split(':');
			if(int.Parse(arrayMissionCurrentValue[0]) == _mission.missionID){
				
				final += arrayMissionCurrentValue[0] + ":" + _currentValue + "#";
				
			}else{
				final += s + "#";
			}
		}
		// Drops the '#' appended after the last entry.
		final = final.Remove(final.Length - 1); 
		GameMain.Instance.config.playerPrefsKeyMissionsValues = final;  
	}

	public bool IsMissionCompleted(){
		return (_currentValue >= _mission.missionValue);
	}

	public void AddValueMission(int value){
		// Once the target is reached, further increments are ignored.
		if(_currentValue < _mission.missionValue){
			_currentValue+=value;
			UpdateMissionStep2();
		}
	}

	public void UpdateValueMission(int value){
		if(_currentValue < _mission.missionValue){
			_currentValue = value;	
			UpdateMissionStep2();
		}
	}

	void UpdateMissionStep2(){

		// Clamps overshoot: 8 of 10 plus 5 gives 13, which is stored as 10.
		if(_currentValue > _mission.missionValue){
			_currentValue = _mission.missionValue;
		}

		SaveCurrentValue();
		UpdateValueText();

		
		// The guards in AddValueMission and UpdateValueMission stop later calls, so this branch
		// runs when the target is first reached.
		if(IsMissionCompleted()){
			_isMissionWinInTheGame = true;

			MissionNotifController notif = GameObject.Find("hud_mission_completed").GetComponent<MissionNotifController>();
			notif.NotifMission(_description.text);
		}
	}

	public void ResetMission(){
		_currentValue = 0;
		SaveCurrentValue();
		UpdateValueText();
	}
	
	public void CompleteMission(){
		_currentValue = _mission.missionValue;
		SaveCurrentValue();
		UpdateValueText();
		
		if(_isUnlockable == true){
			check.SetActive(true);
			cost.SetActive (false);
		}

		// The check animation and sound play at once here, while a completion during play defers
		// them to EndAnimOpen.
		ChangeIconState();
		
		_animator.SetTrigger("MissionCheck");
		SoundManager.Instance.PlaySound(soundMissionUI[_index],0.5f);
	}

	public void Synchronize(){
		_currentValue = GetCurrentValue();
		UpdateDescriptionText();
		UpdateValueText();

		bool isMissionCompleted = IsMissionCompleted();

		if(_isUnlockable==true){
			check.SetActive (isMissionCompleted);
			cost.SetActive (!isMissionCompleted);
		}else{
			check.SetActive (true);
			cost.SetActive (false);
		}
		
		if(isMissionCompleted){
			ChangeIconState();
		}
	}

	public void MissionClicked(){
		EventManager.ClickMission(_mission);
	}

	public IEnumerator AnimOpen(float delay, bool anim){
		yield return StartCoroutine(Utils.WaitForRealTime(delay));

		// A completed mission that was not won during this play uses the alternate open trigger;
		// one just won opens normally and receives its check from EndAnimOpen.
		if(IsMissionCompleted() && !_isMissionWinInTheGame){
			_animator.SetTrigger("MissionOpen2");
		}else{
			_animator.SetTrigger("MissionOpen");
		}

		// When anim is false, the deferred check follows after 0.01 s instead of 0.75 s.
		StartCoroutine(EndAnimOpen(anim ? 0.75f : 0.01f));
	}

	public IEnumerator AnimClose(float delay, bool anim){
		yield return StartCoroutine(Utils.WaitForRealTime(delay));
	
		_animator.SetTrigger("MissionClose");
	}

	IEnumerator EndAnimOpen(float delay){
		yield return new WaitForSeconds(delay);

		if(_isMissionWinInTheGame){
			_isMissionWinInTheGame = false;
			_animator.SetTrigger("MissionCheck");
			SoundManager.Instance.PlaySound(soundMissionUI[_index],0.5f);
		}
	}

	public IEnumerator EndOpen(float delay){
		yield return new WaitForSeconds(delay);

		if(IsMissionCompleted() && !_isMissionWinInTheGame){
			_animator.SetTrigger("MissionEnd2");
		}else{
			_animator.SetTrigger("MissionEnd");
		}
	}

	void ChangeIconState(){
		Sprite sp = null;
        // If the key is missing, sp stays null and the icon sprite is cleared.
        HelperAtlas.instance.AllSprites.TryGetValue("missions-yes", out sp); 
		_iconState.sprite = sp;
	}
}
