/*
 * Filters the adjutant book by name and forwards star-toggle and close events to listeners.
 * SetParent and SetUserAdjutantList must both run before SearchStart, which uses the scene and the
 * card lists. SearchStart splits the first four characters of the label text with
 * HangulUtil.Divide into trimbatchimchim. It splits each card's localized name the same way into
 * batchimchim and keeps the cards that EqualName accepts. It then hands the matches, or an
 * empty-result state, back to the scene.
 */
using System.Collections.Generic;
using static NGUIGameUtils;
using UnityEngine;

public class AdjutantBookFilterUI : MonoBehaviour
{
	public delegate void OnClickStarTap(GameObject obj);

	public delegate void OnFilterClose();

	public OnClickStarTap onClickStarTap;

	public OnFilterClose onFilterClose;

	private List<EpisodeAbjutant> userAdjutantList;

	private List<char> trimbatchimchim = new List<char>();

	private List<char> batchimchim = new List<char>();

	/// <summary>
	/// Read by index through StarActive and GetStatState; StarTotalUnActive resets only entries 1
	/// to 6, so entry 0 keeps its state.
	/// </summary>
	public UIWidget[] starList = new UIWidget[7];

	public UILabel uiLabel;

	public List<UICard> stAdjutantDataList = new List<UICard>();

	private UIToggle stTogle;

	private string inputTxt;

	private AdjutantBookScene mAdjutantBookScene;

	public void SetParent(AdjutantBookScene c)
	{
		mAdjutantBookScene = c;
		SetInputText(DataManager.TEXT("AdjutantBook_SearchName"));
	}

	public void SetInputText(string txt)
	{
		uiLabel.text = txt;
	}

	public void SetUserAdjutantList(List<EpisodeAbjutant> userAdjutantList)
	{
		this.userAdjutantList = userAdjutantList;
	}

	public void OnClickStarObjTap(GameObject obj)
	{
		if (onClickStarTap != null)
		{
			onClickStarTap(obj);
		}
	}

	public void OnFilterObjClose()
	{
		if (onFilterClose != null)
		{
			onFilterClose();
		}
		// The label is cleared only after the close callback has run, so the callback still sees
		// the typed text.
		uiLabel.text = string.Empty;
	}

	public void StarActive(int Index, bool state)
	{
		stTogle = starList[Index].gameObject.GetComponent<UIToggle>();
		stTogle.value = state;
	}

	public void StarTotalUnActive()
	{
		for (int i = 0; i < 6; i++)
		{
			stTogle = starList[i + 1].gameObject.GetComponent<UIToggle>();
			stTogle.value = false;
		}
	}

	public bool GetStatState(int Index)
	{
		stTogle = starList[Index].gameObject.GetComponent<UIToggle>();
		return stTogle.value;
	}

	public void InputName()
	{
		SearchStart();
	}

	public void InputChange()
	{
	}

	public void SearchStart()
	{
		// Set before any checks, so the scene is marked as searching even when the search ends
		// with no result.
		mAdjutantBookScene.bSerchingName = true;
		stAdjutantDataList.Clear();
		trimbatchimchim.Clear();
		batchimchim.Clear();
		// Only the first four characters are searched; each character that Divide splits adds
		// three chars, so the pattern holds at most 12.
		if (uiLabel.text.Length >= 4)
		{
			inputTxt = uiLabel.text.Substring(0, 4);
		}
		else
		{
			inputTxt = uiLabel.text;
		}
		char[] array = new char[3];
		for (int i = 0; i < inputTxt.Length; i++)
		{
			array = HangulUtil.Divide(inputTxt.Substring(i, 1));
			if (array != null)
			{
				trimbatchimchim.Add(array[0]);
				trimbatchimchim.Add(array[1]);
				trimbatchimchim.Add(array[2]);
			}
		}
		// If nothing could be split, for example on empty text, the search shows no result instead
		// of matching every card.
		if (trimbatchimchim.Count == 0)
		{
			mAdjutantBookScene.CardRemove();
			mAdjutantBookScene.SerchResultNullActive(true);
			return;
		}
		for (int j = 0; j < userAdjutantList.Count; j++)
		{
			for (int k = 0; k < userAdjutantList[j].stAdjutantDataList.Count; k++)
			{
				// Cleared for each card because EqualName reads this shared list in place.
				batchimchim.Clear();
				UICard cD = userAdjutantList[j].stAdjutantDataList[k];
				// This local shadows the field of the same name, which keeps the search text.
				string inputTxt = DataManager.TEXT(cD.nAdjutantData.name);
				for (int l = 0; l < inputTxt.Length; l++)
				{
					array = HangulUtil.Divide(inputTxt.Substring(l, 1));
					if (array != null)
					{
						batchimchim.Add(array[0]);
						batchimchim.Add(array[1]);
						batchimchim.Add(array[2]);
					}
				}
				if (EqualName())
				{
					stAdjutantDataList.Add(cD);
				}
			}
		}
		if (stAdjutantDataList.Count == 0)
		{
			mAdjutantBookScene.CardRemove();
			mAdjutantBookScene.SerchResultNullActive(true);
		}
		else
		{
			mAdjutantBookScene.SetEpisodeAdjutantList(stAdjutantDataList);
			mAdjutantBookScene.SerchResultNullActive(false);
		}
	}

	/// <summary>
	/// Position-by-position prefix test. Each non-space char of trimbatchimchim must equal the char
	/// of batchimchim at the same index, and a ' ' entry matches anything. For example, a 6-char
	/// pattern against a 3-char name fails at index 3.
	/// </summary>
	private bool EqualName()
	{
		for (int i = 0; i < trimbatchimchim.Count; i++)
		{
			if (!trimbatchimchim[i].Equals(' '))
			{
				if (i >= batchimchim.Count)
				{
					return false;
				}
				if (!trimbatchimchim[i].Equals(batchimchim[i]))
				{
					return false;
				}
			}
		}
		return true;
	}
}
