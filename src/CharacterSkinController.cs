/*
 * Keeps three copies of the selected hat prefab under three named pose objects of the character's
 * first child, and shows only the copy that matches the current animation sequence. OnEnable and
 * purchase events rebuild the copies from the stored customization id. UpdateAnim switches the
 * active copy, and Update enlarges the second copy while CanResize holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSkinController : MonoBehaviour
{
	public Transform[] prefabSkin;

	Transform _player;

	int _currentSkinId;
	CharacterAnimController _character;
	Transform _hat1;
	Transform _hat1Placeholder;
	Transform _hat2;
	Transform _hat2Placeholder;
	Transform _hat3;
	Transform _hat3Placeholder;
	/// <summary>
	/// True while the enlarged transform is applied to _hat2, so Update changes it once per
	/// CanResize transition rather than every frame.
	/// </summary>
	bool isResizingFinish;
	public static CharacterSkinController Instance;

	// Use this for initialization
	void Awake()
	{
		Instance = this;
		_character = gameObject.GetComponent<CharacterAnimController>();
		// GetComponentsInChildren returns this object's own Transform first, so index 1 is the
		// first descendant in hierarchy order, under which the placeholders are found.
		_player = GetComponentsInChildren<Transform>()[1];
		_hat1Placeholder = _player.FindChild("107_58");
		_hat2Placeholder = _player.FindChild("chapeau");
		_hat3Placeholder = _player.FindChild("dash_chapeau");
		GameMain.WhichPackageBuy += GameMain_WhichPackageBuy;
	}

	public void GameMain_WhichPackageBuy(PackageType obj)
	{
		if(obj == PackageType.SuperPanda)
		{
			// Uses the ItemID of the first Hat entry in the SuperPanda package as the skin id; other
			// package types keep the current id but still rebuild.
			_currentSkinId = Singleton<GameMain>.Instance.GetPackage((int)PackageType.SuperPanda).ItemContent.Find(p => { return p.itemType == PackItemType.Hat; }).ItemID;
			
		}
		UpdateSkin();
        DebugHelper.LogError(_currentSkinId);
	}

	void OnEnable()
	{
		_currentSkinId = Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentCustomizationID;
		UpdateSkin();
		UpdateAnim("idle");

	}

	// Update is called once per frame
	void Update()
	{
		_currentSkinId = Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentCustomizationID;
		if (_character.CanResize)
		{
			if (!isResizingFinish)
			{
				// Runs only on the frame CanResize turns true: the copy tilts to 337 degrees about
				// z and scales from 100 to 210.
				_hat2.rotation = Quaternion.Euler(0, 0, 337);
				_hat2.localScale = new Vector3(210, 210, 0);
				isResizingFinish = true;
			}
		}
		else
		{
			if (isResizingFinish)
			{
				_hat2.rotation = Quaternion.identity;
				_hat2.localScale = new Vector3(100, 100, 0);
				isResizingFinish = false;
			}
		}
	}

	void OnDestroy()
	{
		GameMain.WhichPackageBuy -= GameMain_WhichPackageBuy;
		Instance = null;
	}

	void UpdateSkin()
	{
		DestroySkin();

		// Hides each placeholder's own renderer so only the clone draws there; the id must index
		// prefabSkin, e.g. id 2 clones prefabSkin[2] three times.
		_hat1Placeholder.GetComponent<GAF.Objects.GAFObject>().cachedRenderer.enabled = false;
		_hat1 = Instantiate(prefabSkin[_currentSkinId]);
		_hat1.SetParent(_hat1Placeholder);
		_hat1.localPosition = new Vector3(0, 0, 0);
		_hat1.localRotation = Quaternion.identity;
		_hat1.gameObject.SetActive(true);

		_hat2Placeholder.GetComponent<GAF.Objects.GAFObject>().cachedRenderer.enabled = false;
		_hat2 = Instantiate(prefabSkin[_currentSkinId]);
		_hat2.SetParent(_hat2Placeholder);
		_hat2.localPosition = new Vector3(0, 0, 0);
		_hat2.gameObject.SetActive(false);

		_hat3Placeholder.GetComponent<GAF.Objects.GAFObject>().cachedRenderer.enabled = false;
		_hat3 = Instantiate(prefabSkin[_currentSkinId]);
		_hat3.SetParent(_hat3Placeholder);
		_hat3.localPosition = new Vector3(0, 0, 0);
		_hat3.gameObject.SetActive(false);
	}


	void DestroySkin()
	{
		if (_hat1 != null)
		{
			Destroy(_hat1.gameObject);
		}
		if (_hat2 != null)
		{
			Destroy(_hat2.gameObject);
		}

		if (_hat3 != null)
		{
			Destroy(_hat3.gameObject);
		}
	}

	public void UpdateAnim(string sequenceName)
	{
		switch (sequenceName)
		{
			case "idle":
			case "landing":
			case "move":
			case "collect3":
			case "move3":
				// UpdateSkin creates all three copies together, so checking one covers all;
				// unlisted sequence names leave the visible copy unchanged.
				if (_hat1 != null)
				{
					_hat1.gameObject.SetActive(true);
					_hat2.gameObject.SetActive(false);
					_hat3.gameObject.SetActive(false);
				}
				break;
			case "collect":
			case "take-off":
			case "fly":
			case "fall":
			case "attack":
			case "dead":
			case "move2":
			case "dead2":
				if (_hat2 != null)
				{
					_hat1.gameObject.SetActive(false);
					_hat2.gameObject.SetActive(true);
					_hat3.gameObject.SetActive(false);
				}
				break;
			case "dash":
				if (_hat3 != null)
				{
					_hat1.gameObject.SetActive(false);
					_hat2.gameObject.SetActive(false);
					_hat3.gameObject.SetActive(true);
				}
				break;
		}
	}

}
