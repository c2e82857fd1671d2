/*
 * Runs a two-column, slot-style roulette that reveals a rerolled item option. Column 0 shows the
 * option text before its last sign, and column 1 shows the sign and value. SetInfo and SetInfoNot
 * set the idle display, while OnResetButton only reports the click through _resetButtonDelegate,
 * after which the caller starts the spin with OnResetStart. OnResetStart fills ten labels per
 * column with random option texts, plants the result at a random row and records a start time, so
 * that Update eases column 0 and then column 1 toward that row. When both have stopped, or
 * SkipAction cuts in, OnFinishedRoulette clears the playing flag and reports through
 * _completedDelegate.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class NGUIOptionRenewer : MonoBehaviour
{
	public enum EType
	{
		OPTION,
		VALUE
	}

	public delegate void ResetClick(int eType);

	public delegate void ResetCompleted(int eType);

	private const int MAX_OPTION_COUNT = 10;

	private const float ROULETTE_DURATION = 3f;

	private const float ROULETTE_CHECK_TIME = 0.5f;

	public NGUIOptionRenewer.ResetClick _resetButtonDelegate;

	public NGUIOptionRenewer.ResetCompleted _completedDelegate;

	public UIButton resetButton;

	public UITexture lockTexture;

	public UILabel defaultLabel;

	public UIScrollView[] scrollView = new UIScrollView[2];

	public UIWrapContent[] wrap = new UIWrapContent[2];

	private bool _bPlayed;

	/// <summary>
	/// Start time of the current column's spin, measured against MainController.curTime; 0 means no
	/// column is moving and makes Update return early.
	/// </summary>
	protected float _beginTime;

	/// <summary>
	/// Scroll position the spin ends on: the result row index times 28.
	/// </summary>
	protected float _finalTargetPosY;

	protected bool _bUseDoublePrecisionTime;

	protected string _strResultString;

	protected bool _bSkipEnable;

	/// <summary>
	/// Column that Update is moving, 0 first and then 1; it stays -1 until a spin starts.
	/// </summary>
	private int _targetCenterIndex = -1;

	private int _optionDataIndex = -1;

	private int _selectedOptionIndex = -1;

	/// <summary>
	/// Scroll position each column's spin starts from; OnResetStart redraws it between 6000 and
	/// 8000, and both columns of one spin share the value.
	/// </summary>
	private float _fTargetLocationY = 6000f;

	protected int _prevCenterIndex = -1;

	public bool IsAnimating()
	{
		return this._bPlayed;
	}

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		this._finalTargetPosY = 0f;
		this._bUseDoublePrecisionTime = true;
		if (this.resetButton != null)
		{
			NGUITools.SetActive(this.resetButton.gameObject, false);
		}
		// Clears the first ten label children of both columns, so each wrap needs at least ten
		// children.
		for (int i = 0; i < 10; i++)
		{
			this.wrap[0].transform.GetChild(i).GetComponent<UILabel>().text = string.Empty;
			this.wrap[1].transform.GetChild(i).GetComponent<UILabel>().text = string.Empty;
		}
		this.wrap[0].GetComponent<UICenterOnChild>().Recenter();
		this.wrap[1].GetComponent<UICenterOnChild>().Recenter();
	}

	private void OnCenter(GameObject go, int row, int item)
	{
		// Plays the tick sound only when a different item reaches the center, so an item held at
		// center does not repeat it.
		if (this._prevCenterIndex != item)
		{
			this._prevCenterIndex = item;
			string filePath = "FX/UI/UI_ItemOption_01";
			MainController.soundMgr.PlaySoundInResource(filePath, 1f);
		}
	}

	public void SetInfoNot(int EType)
	{
		this._selectedOptionIndex = EType;
		string text;
		// Maps 0, 1 and 2 to "C", "B" and "A"; any other value also gives "C", which is inserted
		// into the localized "invenItemOptionIsNot" text.
		switch (EType)
		{
		case 0:
			text = "C";
			break;
		case 1:
			text = "B";
			break;
		case 2:
			text = "A";
			break;
		default:
			text = "C";
			break;
		}
		if (this.defaultLabel != null)
		{
			this.defaultLabel.text = string.Format(DataManager.TEXT("invenItemOptionIsNot"), text);
		}
		if (this.defaultLabel != null)
		{
			NGUITools.SetActive(this.defaultLabel.gameObject, true);
		}
		if (this.lockTexture != null)
		{
			NGUITools.SetActive(this.lockTexture.gameObject, true);
		}
		if (this.resetButton != null)
		{
			NGUITools.SetActive(this.resetButton.gameObject, false);
		}
		// Hiding both columns leaves only the lock and the message visible.
		for (int i = 0; i < this.scrollView.Length; i++)
		{
			NGUITools.SetActive(this.scrollView[i].gameObject, false);
		}
	}

	public void SetInfo(int EType, string original)
	{
		this._selectedOptionIndex = EType;
		for (int i = 0; i < this.scrollView.Length; i++)
		{
			NGUITools.SetActive(this.scrollView[i].gameObject, true);
		}
		if (this.defaultLabel != null)
		{
			NGUITools.SetActive(this.defaultLabel.gameObject, false);
		}
		if (this.lockTexture != null)
		{
			NGUITools.SetActive(this.lockTexture.gameObject, false);
		}
		if (this.resetButton != null)
		{
			NGUITools.SetActive(this.resetButton.gameObject, true);
		}
		string[] array = this.SplitOptionText(original);
		// The two halves go onto each column's currently centered label, so the text lands on
		// whichever row is shown without any scrolling.
		GameObject targetObject = this.wrap[0].GetComponent<UICenterOnChild>().targetObject;
		GameObject targetObject2 = this.wrap[1].GetComponent<UICenterOnChild>().targetObject;
		if (targetObject != null && targetObject2 != null)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"co1 name : ",
				targetObject.name,
				", co2 name : ",
				targetObject2.name
			}));
			targetObject.GetComponent<UILabel>().text = array[0];
			targetObject2.GetComponent<UILabel>().text = array[1];
		}
	}

	/// <summary>
	/// Splits at the last '+' or '-': element 0 is the text before that sign, element 1 is the
	/// sign plus the rest. With neither sign, LastIndexOf returns -1 and Substring throws, as does
	/// a source with no sign leaving a one-element array.
	/// </summary>
	private string[] SplitOptionText(string source)
	{
		char[] parameters = new char[]
		{
			'+',
			'-'
		};
		string[] array = source.Split(parameters);
		int num = source.LastIndexOf('+');
		if (num < 0)
		{
			num = source.LastIndexOf('-');
		}
		array[0] = source.Substring(0, num);
		array[1] = source.Substring(num, source.Length - num);
		return array;
	}

	private void Update()
	{
		// With the flag set, which Awake always does, each frame copies Time.time into the shared
		// MainController.curTime before elapsed time is measured.
		if (this._bUseDoublePrecisionTime)
		{
			MainController.curTime = Time.time;
		}
		if (this._beginTime == 0f)
		{
			return;
		}
		float num = MainController.curTime - this._beginTime;
		// Elapsed time is clamped to the 3-second spin and _beginTime is reset to 0, so the frame
		// that reaches the end is the last one for this column.
		if (num > 3f)
		{
			num = 3f;
			this._beginTime = 0f;
		}
		// Skipping becomes allowed once half a second of the spin has passed.
		if (num > 0.5f)
		{
			this._bSkipEnable = true;
		}
		// Elapsed time is normalized to 0..1; for example, 1.5 seconds gives 0.5, and easing from
		// 7000 to 140 at 0.5 gives 7000 - 6860 * 0.96875, about 354.
		num /= 3f;
		float num2 = this.EaseOutExpo(this._fTargetLocationY, this._finalTargetPosY, num);
		if (this._targetCenterIndex == 0)
		{
			this.scrollView[0].MoveAbsolutePos(new Vector3(this.scrollView[0].gameObject.transform.position.x, num2, 0f));
		}
		if (this._targetCenterIndex == 1)
		{
			this.scrollView[1].MoveAbsolutePos(new Vector3(this.scrollView[1].gameObject.transform.position.x, num2, 0f));
		}
		// Only the clamped frame reaches 1, where the ease still stands about 0.1% short of the
		// target (146.7 instead of 140 in the example), so Recenter snaps the column onto its row
		// before the next column starts.
		if (num >= 1f)
		{
			this.wrap[this._targetCenterIndex].GetComponent<UICenterOnChild>().Recenter();
			this.OnSecondSlotStart();
		}
	}

	private float EaseOutExpo(float start, float end, float value)
	{
		// Exponential ease-out covering 1 - 2^(-10*value) of the distance: value 0 returns start,
		// and value 1 returns start plus 99.9% of the distance.
		end -= start;
		return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
	}

	private void OnSecondSlotStart()
	{
		// After column 0 stops, column 1 starts with a fresh start time, restoring the _beginTime
		// that Update has just set to 0.
		if (this._targetCenterIndex == 0)
		{
			this._targetCenterIndex = 1;
			if (this._bUseDoublePrecisionTime)
			{
				MainController.curTime = Time.time;
			}
			this._beginTime = MainController.curTime;
		}
		else
		{
			// After column 1 stops, a one-second TweenDelay on this object calls
			// OnFinishedRoulette by name.
			UITweener uITweener = TweenDelay.Begin(base.gameObject, 1f);
			uITweener.SetOnFinished(new EventDelegate(this, "OnFinishedRoulette"));
		}
	}

	private void OnFinishedRoulette()
	{
		// Clearing the flag lets OnResetStart run again and makes IsAnimating report false.
		this._bPlayed = false;
		if (this.resetButton != null)
		{
			NGUITools.SetActive(this.resetButton.gameObject, true);
		}
		if (this.lockTexture != null)
		{
			NGUITools.SetActive(this.lockTexture.gameObject, false);
		}
		if (this._completedDelegate != null)
		{
			this._completedDelegate(this._selectedOptionIndex);
		}
	}

	public void OnResetButton()
	{
		if (this._resetButtonDelegate != null)
		{
			this._resetButtonDelegate(this._selectedOptionIndex);
		}
	}

	public void OnResetStart(int[] fromID, float[] fromValue)
	{
		// A new start is ignored while a spin is running.
		if (this._bPlayed)
		{
			return;
		}
		this._bPlayed = true;
		// Both columns report centering to OnCenter, which plays the tick sound.
		this.wrap[0].onCenter = new UIWrapContent.OnCenter(this.OnCenter);
		this.wrap[1].onCenter = new UIWrapContent.OnCenter(this.OnCenter);
		GameObject targetObject = this.wrap[0].GetComponent<UICenterOnChild>().targetObject;
		if (targetObject == null)
		{
			return;
		}
		// Each of the ten rows in both columns receives the halves of a randomly chosen option's
		// description as filler.
		for (int i = 0; i < 10; i++)
		{
			int index = UnityEngine.Random.Range(0, DataManager.OptionDatas.Count - 1);
			stOptionData optionData = (stOptionData)DataManager.OptionDatas[index];
			string original = stOptionData.GetDescription(optionData.EffectValue[0], optionData.fEffectValue[0], optionData.EffectValue[1], optionData.fEffectValue[1]);
			string[] array = this.SplitOptionText(original);
			this.wrap[0].transform.GetChild(i).GetComponent<UILabel>().text = array[0];
			this.wrap[1].transform.GetChild(i).GetComponent<UILabel>().text = array[1];
		}
		// The real result is built from the first two ids and values, so both arrays need at least
		// two elements.
		string description = stOptionData.GetDescription(fromID[0], fromValue[0], fromID[1], fromValue[1]);
		this._strResultString = description;
		DataManager.DebugLog("strResult : " + this._strResultString);
		string[] array2 = this.SplitOptionText(description);
		// The integer Random.Range excludes its upper bound, so the result row is 0 to 8; row 4,
		// for example, gives a final position of 112.
		this._optionDataIndex = UnityEngine.Random.Range(0, 9);
		this.wrap[0].transform.GetChild(this._optionDataIndex).GetComponent<UILabel>().text = array2[0];
		this.wrap[1].transform.GetChild(this._optionDataIndex).GetComponent<UILabel>().text = array2[1];
		this._finalTargetPosY = (float)this._optionDataIndex * 28f;
		this._fTargetLocationY = UnityEngine.Random.Range(6000f, 8000f);
		this._targetCenterIndex = 0;
		// Skipping stays off until Update sees half a second pass.
		this._bSkipEnable = false;
		if (this._bUseDoublePrecisionTime)
		{
			MainController.curTime = Time.time;
		}
		this._beginTime = MainController.curTime;
		if (this.lockTexture != null)
		{
			NGUITools.SetActive(this.lockTexture.gameObject, true);
		}
		if (this.resetButton != null)
		{
			NGUITools.SetActive(this.resetButton.gameObject, false);
		}
	}

	public void SkipAction()
	{
		// A skip request made before half a second of spin is ignored.
		if (!this._bSkipEnable)
		{
			return;
		}
		// Zeroing the start time stops Update from moving either column.
		this._beginTime = 0f;
		this._targetCenterIndex = 1;
		this.scrollView[0].MoveAbsolutePos(new Vector3(this.scrollView[0].gameObject.transform.position.x, this._finalTargetPosY, 0f));
		this.scrollView[1].MoveAbsolutePos(new Vector3(this.scrollView[1].gameObject.transform.position.x, this._finalTargetPosY, 0f));
		this.wrap[0].GetComponent<UICenterOnChild>().Recenter();
		this.wrap[1].GetComponent<UICenterOnChild>().Recenter();
		// Finishing is called directly, so a skip reports completion without the one-second delay
		// used after a normal spin.
		this.OnFinishedRoulette();
	}
}
