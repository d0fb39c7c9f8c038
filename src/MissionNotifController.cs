/*
 * Queues mission-completion texts and shows them one at a time. NotifMission appends to the
 * buffer, DisplayNotif shows the oldest text only when no animation is running, and EndAnimNotif
 * clears that flag and shows the next text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MissionNotifController : MonoBehaviour {
	public Text label;
	public AudioClip missionNotifSound;

	private Animator _animator;
	private List<string> _bufferNotif;
	private bool _isRunningAnim;

	private void Awake(){
		// Awake runs before Start creates the buffer, so the null check in CheckNextNotif makes
		// this call do nothing.
		CheckNextNotif();
	}

	private void Start () {
		_animator = GetComponent<Animator>();
		_bufferNotif = new List<string>();
	}

	void OnEnable(){
		CheckNextNotif();
	}

	public void NotifMission(string missionDescription){
		_bufferNotif.Add(missionDescription);

		DisplayNotif();
	}

	void DisplayNotif(){
		if(_isRunningAnim==false){
			_isRunningAnim = true;
			label.text = _bufferNotif[0];
			_bufferNotif.RemoveAt(0);
			_animator.SetTrigger("MissionNotifOpen");
			SoundManager.Instance.PlaySound(missionNotifSound);
		}
	}

	public void EndAnimNotif(){
		_isRunningAnim = false;
		CheckNextNotif();
	}

	void CheckNextNotif(){
		if(_bufferNotif != null && _bufferNotif.Count > 0){
			DisplayNotif();
		}
	}

}
