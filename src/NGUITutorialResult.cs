/*
 * Runs the closing sequence after the tutorial: a text label scrolls up the screen while two event
 * textures take turns showing a fixed list of event images. When the scroll ends, or when skip is
 * pressed, everything fades out. When the label's fade-out finishes, the owner set by SetOwner is
 * notified, or the message is sent upwards if no owner was set. Awake hides every widget and
 * places the label below the screen, and Start begins the scroll. Update drives the image cycle
 * until the fade-out begins.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// NGUITutorialResult.cs
/// 도미니언 허수아비 결과 창 
/// </summary>
public class NGUITutorialResult : MonoBehaviour
{
	public UITexture mapTexture;
	public UILabel scrollLabel;
	public UITexture eventTexture01;
	public UITexture eventTexture02;
	public float fadeDuration;
	public float scrollDuration;
	public float eventDuration;
	public float eventFadeDuration;
	
	protected Vector2 startPos;
	protected Vector2 endPos;
	float eventAddTime = 0f;
	bool isEvent = false;
	int eventIndex = 0;
	bool isTweenEnd = false;
	GamePlayScene gamePlayScene = null;
	/// <summary>
	/// GetEventName hands these names out in order and returns to the first after the eighth, so
	/// the image cycle repeats for as long as the scroll lasts.
	/// </summary>
	string[] EventArray = new string[]
	{
		"UI_Dominion_Event_Tribute",
		"UI_Dominion_Event_Festival",
		"UI_Dominion_Event_Fortify",
		"UI_Dominion_Event_Spy",
		"UI_Dominion_Event_Revolt",
		"UI_Dominion_Event_Riot",
		"UI_Dominion_Event_SuppressInvasion",
		"UI_Dominion_Event_BadYear",
	};

	public void SetOwner(GamePlayScene callbackTarget)
	{
		gamePlayScene = callbackTarget;
	}
	
	// Use this for initialization
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		
		mapTexture.color = new Color(1f, 1f, 1f, 0f);
		scrollLabel.color = new Color(1f, 1f, 1f, 0f);
		eventTexture01.color = new Color(1f, 1f, 1f, 0f);
		eventTexture02.color = new Color(1f, 1f, 1f, 0f);
		
		scrollLabel.text = DataManager.TEXT("Tutorial_End");
		
		// The label starts just below the visible area and ends just above it. For example, with
		// Screen.height 720 and a label height 100, h is 410, so the label travels from y -410 to
		// y 410.
		float h = Screen.height * 0.5f + scrollLabel.height * 0.5f;
		startPos.x = 0;
		startPos.y = -h;
		endPos.x = 0;
		endPos.y = h;
		scrollLabel.transform.localPosition = startPos;
		
		string bgmName = "Dominion";
		string fileName = "BGM/" + bgmName;
		
		// The BGM is only restarted when nothing is playing or a different file is playing, so a
		// Dominion track that is already running continues without a restart.
		if(!MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != fileName)
		{
			MainController.soundMgr.PlayBGMInResource(bgmName, true);
        }
	}
	
	// Use this for initialization
	void Start()
	{
		TweenAlpha.Begin(scrollLabel.gameObject, fadeDuration, 1f);
		UITweener tweener = TweenPosition.Begin(scrollLabel.gameObject, scrollDuration, endPos);
		tweener.AddOnFinished (new EventDelegate(this, "OnScrollLabelEnd"));
	}

	void OnScrollLabelEnd()
	{
		TweenAlpha.Begin(mapTexture.gameObject, 1f, 0);
		
		UITweener tweener = TweenAlpha.Begin(scrollLabel.gameObject, 1f, 0);
		tweener.AddOnFinished (new EventDelegate(this, "OnFinishedFadeOut"));

		TweenAlpha.Begin(eventTexture01.gameObject, 1f, 0);
		TweenAlpha.Begin(eventTexture02.gameObject, 1f, 0);

		// Setting this flag stops Update from starting new event tweens, which would otherwise
		// override the fade-to-zero just started on both event textures.
		isTweenEnd = true;
	}

	void OnFinishedFadeOut()
	{
		if(gamePlayScene != null)
		{
			gamePlayScene.OnTutorialResultEnd();
		}
		else
		{
			SendMessageUpwards("OnTutorialResultEnd");
		}
	}

	public void OnClickSkip()
	{
		OnScrollLabelEnd();
	}

	void Update()
	{
		if (isTweenEnd)
			return;

		eventAddTime += MainController.deltaTime;

		// Each time eventDuration passes, isEvent flips. The texture chosen by the new state
		// receives the next image and fades to half alpha while the other fades out, which gives a
		// crossfade. The first swap happens after one full eventDuration and fills eventTexture01
		// with the first name.
		if(eventAddTime > eventDuration)
		{
			eventAddTime = 0f;
			isEvent = !isEvent;

			string eventImage = GetEventName();

			if(isEvent)
			{
				eventTexture01.mainTexture = MainController.dataMgr.LoadEventImages(eventImage);
				TweenAlpha.Begin(eventTexture01.gameObject, eventFadeDuration, 0.5f);
				TweenAlpha.Begin(eventTexture02.gameObject, eventFadeDuration, 0f);
			}
			else
			{
				eventTexture02.mainTexture = MainController.dataMgr.LoadEventImages(eventImage);
				TweenAlpha.Begin(eventTexture01.gameObject, eventFadeDuration, 0f);
				TweenAlpha.Begin(eventTexture02.gameObject, eventFadeDuration, 0.5f);
			}
		}
	}

	string GetEventName()
	{
		string eventName = EventArray[eventIndex];

		eventIndex++;

		if (eventIndex >= EventArray.Length)
		{
			eventIndex = 0;
		}

		return eventName;
	}
}
