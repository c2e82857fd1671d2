/*
 * Shows one owned adjutant card with its release, fusion and healing controls. SetCardInfo stores
 * myAdjutant and spawns the card under adjutantCardPlace, or destroys the panel if the player's
 * adjutant list is empty. Each frame Update counts down to 30 seconds after timeEnable against
 * server time, and switches the healing widgets by IsWound. SetFusionMode hides those controls and
 * shrinks the card, and both close paths destroy this object.
 */
using System;
using UnityEngine;

public class NGUIInvenAdjutantInfoMine : MonoBehaviour {

public GameObject adjutantCardPrefab;

public UIWidget adjutantCardPlace;

public UITexture frameTexture;

public UIButton adjutantReleaseButton;
public UIButton adjutantFusionButton;

public UIButton healingButton;

public UITexture healingRemainTexture;
public UILabel healingRemainLabel;

protected NGUIAdjutantCard adjutantCard;

public stAdjutant myAdjutant;

protected bool isFusionMode = false;

void Awake() {
	BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
	NGUITools.SetActive(healingRemainTexture.gameObject,false);	//남은 힐링 시간 켜고 끄기
}

// Use this for initialization
void Start () {
}

// Update is called once per frame
void Update () {
	// Example: a local timeEnable of 10:00:00 gives 10:00:30, so a server time of 10:00:12 shows
	// "00:00:18".
	System.DateTime remainTime = myAdjutant.timeEnable.ToLocalTime().AddSeconds(30);
	if(  remainTime > DataManager.ServerTime ) {
		TimeSpan span = remainTime.Subtract(DataManager.ServerTime);
		healingRemainLabel.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(span.Hours), Mathf.Abs(span.Minutes), Mathf.Abs(span.Seconds) );
	}
	else {
		// Once the target time passes, woundPoint is zeroed, and the IsWound checks below then
		// switch the healing widgets.
		if( myAdjutant.woundPoint != 0 ) {
			myAdjutant.woundPoint = 0;
		}
	}
	NGUITools.SetActive(healingRemainTexture.gameObject, myAdjutant.IsWound() ); // 진행중일때만 켜기

	healingButton.isEnabled = myAdjutant.IsWound();
}

public void SetCardInfo(stAdjutant cardInfo) {

	if(DataManager.Instance.myAdjutantList.Count == 0)
	{
		Terminate();
		return;
	}
	myAdjutant = cardInfo;
	
	// The card is added as a new child on each call, under the same place.
	GameObject newGo = NGUITools.AddChild( adjutantCardPlace.gameObject, adjutantCardPrefab );
	adjutantCard = newGo.GetComponent<NGUIAdjutantCard>();
	adjutantCard.SetInfo(cardInfo,true,true);
	UIWidget widget = newGo.GetComponent<UIWidget>();
	if( widget != null ) {
		widget.depth = 44;
	}


	NGUITools.SetActive(healingRemainTexture.gameObject, cardInfo.IsWound());
	healingButton.isEnabled = cardInfo.IsWound();
}

public void SetCardCompareInfo(stAdjutant cardInfo, bool upFlag = false)
{
}

public void SetFusionMode(bool isOn)
{
	isFusionMode = isOn;
	
	NGUITools.SetActive(adjutantReleaseButton.gameObject, !isFusionMode);
	NGUITools.SetActive(adjutantFusionButton.gameObject, !isFusionMode);
	
	NGUITools.SetActive(healingRemainTexture.gameObject, !isFusionMode);
	NGUITools.SetActive(healingButton.gameObject, !isFusionMode);
	
	adjutantCardPlace.transform.localScale = new Vector3(0.85f,0.85f,1.0f);
	// A zero-length tween places the card at the local origin at once, and the ease method is set
	// after it starts.
	UITweener tween = TweenPosition.Begin (adjutantCardPlace.gameObject, 0.0f, new Vector3 (0.0f, 0f, 0f));
	tween.method = UITweener.Method.EaseOut;
}


public void OnClickClose(GameObject go) {
	// The parent is notified before this object is destroyed.
	SendMessageUpwards("OnClickAdjutantMineClose", SendMessageOptions.DontRequireReceiver);
	Close();
}

public void Close() {
	Terminate();
}

protected void Terminate() {
	NGUITools.Destroy (gameObject);
}
}
