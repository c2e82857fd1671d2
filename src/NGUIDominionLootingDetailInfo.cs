/*
 * Shows a target's hero lineup in a detail panel. Each SetInfo overload stores the battle record
 * item, fills the user label and spawns one hero slot per hero under heroSlotPlace, placed on the
 * x offsets in _Pos. It then hides the invasion button through BtnSetting. The invasion-event
 * overload also greys the invasion button and clears _Invasion, which OnClickInvasion checks
 * before it sends the revenge message upward with the stored record. The back button sends a
 * message upward so an ancestor can close the panel.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIDominionLootingDetailInfo : MonoBehaviour
{
	public GameObject heroSlotPrefab;

	public UILabel captionLabel;

	public UILabel userInfoLabel;

	public UIGrid herosGrid;

	public UITexture backBtn;

	public UITexture inVasionBtn;

	public UIPanel heroSlotPlace;

	public UIGrid uiGrid;

	private NGUIBattleRecordItem _info;

	private bool _Invasion;

	private List<GameObject> herosliat = new List<GameObject>();

	/// <summary>
	/// X offsets for up to five slots: centre first, then the outer pair, then the inner pair; an
	/// index of five or more is out of range.
	/// </summary>
	private float[] _Pos = new float[]
	{
		0f,
		-142f,
		142f,
		-74f,
		74f
	};

	public void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetInfo(stInvasionEvent post, NGUIBattleRecordItem info)
	{
		this._info = info;
		this.userInfoLabel.text = "[FFFFFF]" + this._info._targetInfo.pszUserName + "[-]";
		// One slot per hero ID, placed at _Pos[i], so arHeroID can hold at most five entries.
		for (int i = 0; i < post.arHeroID.Length; i++)
		{
			GameObject obj = NGUITools.AddChild(this.heroSlotPlace.gameObject, this.heroSlotPrefab.gameObject).gameObject;
			NGUIDominionHeroSlot component = obj.GetComponent<NGUIDominionHeroSlot>();
			this.herosliat.Add(obj);
			component.SetInfo(post.arHeroID[i], 0, 0);
			component.transform.localPosition = new Vector3(this._Pos[i], 0f, 0f);
		}
		this.BtnSetting();
		this.ListRemove();
		// Color is a struct, so the copy is edited and then assigned back; 0.5 on all four
		// channels greys the button and makes it half transparent.
		Color white = this.inVasionBtn.color;
		white.r = 0.5f;
		white.g = 0.5f;
		white.b = 0.5f;
		white.a = 0.5f;
		this.inVasionBtn.color = white;
		this._Invasion = false;
	}

	public void SetInfo(List<JSONNode> profile, NGUIBattleRecordItem info)
	{
		this._info = info;
		this.userInfoLabel.text = string.Concat(new object[]
		{
			"Lv ",
			this._info._targetInfo.iMemberLv,
			"  [FFFFFF]",
			this._info._targetInfo.pszUserName,
			"[-]"
		});
		List<JSONNode> list = profile;
		int num = 0;
		string text = string.Empty;
		// Two heroes start at index 3, which places them at -74 and 74 rather than 0 and -142. Any
		// other count starts at the centre, so three heroes land at 0, -142 and 142.
		if (list.Count == 2)
		{
			num = 3;
		}
		this.ListRemove();
		for (int i = 0; i < list.Count; i++)
		{
			JSONNode jsonnode = list[i];
			GameObject obj = NGUITools.AddChild(this.heroSlotPlace.gameObject, this.heroSlotPrefab.gameObject).gameObject;
			NGUIDominionHeroSlot component = obj.GetComponent<NGUIDominionHeroSlot>();
			this.herosliat.Add(obj);
			// Drops the first and last characters of the key node's serialized text, so a
			// serialized "\"h01\"" becomes h01, which is then passed as the hero ID.
			text = jsonnode["key"].ToString().Substring(1, jsonnode["key"].ToString().Length - 2);
			component.SetInfo(text, jsonnode["grade"].AsInt, jsonnode["level"].AsInt);
			component.transform.localPosition = new Vector3(this._Pos[num], 0f, 0f);
			num++;
		}
		this.BtnSetting();
	}

	private void BtnSetting()
	{
		this.inVasionBtn.gameObject.SetActive(false);
		// Moves the UIButtonGrid sibling of backBtn to a fixed spot once the invasion button is
		// hidden.
		this.backBtn.transform.parent.transform.FindChild("UIButtonGrid").gameObject.transform.localPosition = new Vector3(147f, -248f, 0f);
	}

	private void ListRemove()
	{
		if (this.herosliat.Count == 0)
		{
			foreach (GameObject gameObject in this.herosliat)
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}
		}
		this.herosliat.Clear();
	}

	public void OnClickBack(GameObject obj)
	{
		// Goes to ancestors; NGUIDominionLootingList handles this message name by destroying its
		// LootingDetailInfo.
		base.SendMessageUpwards("OnClickLootingDetailInfoBack");
	}

	public void OnClickInvasion(GameObject obj)
	{
		if (!this._Invasion)
		{
			return;
		}
		base.SendMessageUpwards("OnClickBattleRecordItemRevenge", this._info);
	}
}
