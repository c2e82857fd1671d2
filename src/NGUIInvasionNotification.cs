/*
 * Shows one text notification that scrolls across the screen, kept in the static _instance. Show
 * updates the text of an existing instance, or else builds one from a prefab under the UI root and
 * starts OnPlay. OnPlay slides the label from x=screenW leftward over 20 seconds. When that tween
 * ends, OnFinished reads the static noti: INVATION waits 3 seconds through OnDelay and plays
 * again, BATTLE stops, and END destroys it through Hide.
 */
using UnityEngine;

public class NGUIInvasionNotification : MonoBehaviour {
public const int screenW = 1280;

public UIPanel toastPanel;
public UITexture toastBGTexture;
public UILabel textLabel;

// 현재 애니메이션중인지 체크하기
public bool isAnimating = false;

// 출력되는 타입
public enum ENotiType
{
	INVATION,
	BATTLE,
	END,
}
public static ENotiType noti = ENotiType.INVATION;

void Awake() {
	toastBGTexture.color = new Color( 1f, 1f, 1f, 1f );
}

public void SetText(string text) {
	textLabel.text = text;
}

static NGUIInvasionNotification _instance;
public static void Show(string text,ENotiType type) {
	// noti is set before the instance check, so calling Show on a running instance changes what
	// the next tween end does without restarting the scroll.
	noti = type;
	if( _instance != null ) {
		_instance.SetText( text );
	}
	else {
		GameObject newGo = NGUITools.AddChild( NGUITools.GetUIRoot(), MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_InvasionNoti") );
		if( newGo == null ) {
			return;
		}
		_instance = newGo.GetComponent<NGUIInvasionNotification>();
		if( _instance == null )
			return;

		_instance.transform.localPosition = new Vector3(0.0f, 200, 0.0f);
		_instance.SetText( text );
		_instance.toastPanel.depth = 5000; // toastPrefab의 상속계층에서 Panel이 늘 앞에 있도록 강제적으로 뎁스를 부여
		_instance.OnPlay();
	}
}

public static void Hide() {
	if( _instance != null ) {
		NGUITools.DestroyImmediate(_instance.gameObject);
		_instance = null;
	}
}

void OnPlay() {
	if( _instance != null ) {
		_instance.isAnimating = true;
		_instance.textLabel.transform.localPosition = new Vector3(screenW,0f,0f);
		// The end x also subtracts the character count: screenW 1280 with a 10-character text ends
		// at -1290.
		TweenPosition tween = TweenPosition.Begin( textLabel.gameObject, 20, new Vector3(-screenW-textLabel.text.Length,0f,0f) );
		tween.SetOnFinished( new EventDelegate(_instance,"OnFinished") );
	}
}

void OnDelay() {
	UITweener tween = TweenDelay.Begin(toastBGTexture.gameObject, 3.0f);
	tween.SetOnFinished(new EventDelegate(_instance, "OnPlay"));
}

void OnFinished() {
	if( noti == ENotiType.INVATION ) {
		_instance.OnDelay();
	}
	else if( noti == ENotiType.BATTLE ) {
	}
	else if( noti == ENotiType.END ) {
		Hide();
	}
}
}
