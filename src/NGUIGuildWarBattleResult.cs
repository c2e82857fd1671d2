/*
 * Shows the end-of-battle summary. Init stores the confirm callback and picks a headline from how
 * the battle closed, then either fills the score lines or clears the casualty labels. Start fades
 * the casualty labels in on a stagger and records the time against which UpdateTime measures its
 * five-second auto-confirm. OnClickConfirm invokes the stored callback.
 */
using UnityEngine;

public class NGUIGuildWarBattleResult : MonoBehaviour
{
	public delegate void OnConfirm();
	public enum ECloseType
	{
		TIMEOVER	= 0,
		MY_TROOPS_ANN	= 1,
		ENEMY_TROOPS_ANN	= 2,
		RETREAT	= 3,
		// The battle's starting value, kept when none of the above ends it (shown as the default).
		WIN	= 4,
	}
	
	protected const int INDEX_FIRST	= 1;
	protected const int INDEX_SECOND	= 2;
	
	/// <summary>
	/// Seconds after Start before UpdateTime confirms on the player's behalf.
	/// </summary>
	protected const float TIMEOVER_SECOND	= 5f;
	
	public UILabel battleResultLabel;
	public UILabel myWound1Label;
	public UILabel myWound2Label;
	public UILabel myAnnihilateLabel;
	public UILabel enemyWound1Label;
	public UILabel enemyWound2Label;
	public UILabel enemyAnnihilateLabel;
	public UILabel lossesBattlePoint;
	public UILabel contributions;
	
	private NGUIGuildWarBattleResult.OnConfirm mOnConfirmDelegator;

	/// <summary>
	/// Time recorded in Start; 0 means the auto-confirm has already fired.
	/// </summary>
	protected float mToScene;

	/// <summary>
	/// Localizes this object and its children when it wakes; Init writes the result texts
	/// afterwards.
	/// </summary>
	private void Awake()
	{

		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Any close type without its own case, WIN included, falls to the default headline. myScore
	/// and getScore are inserted into localized format strings for the losses and contribution
	/// lines.
	/// </summary>
	public void Init(int myScore, int getScore, NGUIGuildWarBattleResult.OnConfirm delegator, NGUIGuildWarBattleResult.ECloseType eCloseType)
	{
		mOnConfirmDelegator	= delegator;
		
		switch (eCloseType)
		{
		case NGUIGuildWarBattleResult.ECloseType.TIMEOVER:
			// 전투 시간 종료
			battleResultLabel.text	= DataManager.TEXT("Battle Time Over");
			break;
		case NGUIGuildWarBattleResult.ECloseType.ENEMY_TROOPS_ANN:
			// 상대 부대 전멸 
			battleResultLabel.text	= DataManager.TEXT("Other Troops Annihilate");
			break;	
		case NGUIGuildWarBattleResult.ECloseType.MY_TROOPS_ANN:
			// 내 부대 전멸 
			battleResultLabel.text	= DataManager.TEXT("My Troops Annihilate");
			break;		
		case NGUIGuildWarBattleResult.ECloseType.RETREAT:
				battleResultLabel.text	= DataManager.TEXT("GuildWarBattle_StrategyRetreat");
			break;
		default:
			// 박살난거니 게임 종료
			battleResultLabel.text	= DataManager.TEXT("Quit Game");
			break;
		}
		
		lossesBattlePoint.text	= string.Format( DataManager.TEXT("{0}Efficiency losses"), myScore);
		contributions.text	= string.Format(DataManager.TEXT("{0} obtained contributions"), getScore);
	}
	
	public void Init(GuildWarUserInfo myInfo, GuildWarUserInfo otherInfo, NGUIGuildWarBattleResult.OnConfirm delegator, NGUIGuildWarBattleResult.ECloseType eCloseType)
	{
		mOnConfirmDelegator	= delegator;
		
		switch (eCloseType)
		{
		case NGUIGuildWarBattleResult.ECloseType.TIMEOVER:
			// 전투 시간 종료
			battleResultLabel.text	= DataManager.TEXT("Battle Time Over");
			break;
		case NGUIGuildWarBattleResult.ECloseType.ENEMY_TROOPS_ANN:
			// 상대 부대 전멸 
			battleResultLabel.text	= DataManager.TEXT("Other Troops Annihilate");
			break;	
		case NGUIGuildWarBattleResult.ECloseType.MY_TROOPS_ANN:
			// 내 부대 전멸 
			battleResultLabel.text	= DataManager.TEXT("My Troops Annihilate");
			break;			
		case NGUIGuildWarBattleResult.ECloseType.RETREAT:
			battleResultLabel.text	= DataManager.TEXT("GuildWarBattle_StrategyRetreat");
			break;
		default:
			// 박살난거니 게임 종료
			battleResultLabel.text	= DataManager.TEXT("Quit Game");
			break;
		}
		
		string myStr	= string.Empty;
		string otherStr	= string.Empty;
		
		myWound1Label.text	= string.Empty;
		myWound2Label.text	= string.Empty;
		myAnnihilateLabel.text	= myStr;
		
		enemyWound1Label.text	= string.Empty;
		enemyWound2Label.text	= string.Empty;
		enemyAnnihilateLabel.text	= otherStr;
	}
	
	/// <summary>
	/// Staggered fades: my labels start at 0, 0.15 and 0.30 s, and each enemy label starts 0.15 s
	/// after its counterpart. Each fade lasts 0.25 s, so the last one ends at 0.70 s.
	/// </summary>
	public void Start()
	{
		OnLabelFadeAnimation(myWound1Label, 0f);
		OnLabelFadeAnimation(myWound2Label, 0.15f);
		OnLabelFadeAnimation(myAnnihilateLabel, 0.30f);
		
		OnLabelFadeAnimation(enemyWound1Label, 0.15f);
		OnLabelFadeAnimation(enemyWound2Label, 0.30f);
		OnLabelFadeAnimation(enemyAnnihilateLabel, 0.45f);
		
		mToScene	= MainController.curTime;
	}
	
	protected void OnLabelFadeAnimation(UILabel label, float startTime)
	{
		// Alpha is zeroed first so the label stays hidden until its delayed tween begins.
		label.alpha	= 0;
		
		UITweener rr	= TweenAlpha.Begin(label.gameObject, 0.25f, 1.0f);
		rr.delay	= startTime;
	}
	
	/// <summary>
	/// The callback is optional; without one the click does nothing.
	/// </summary>
	public void OnClickConfirm()
	{
		if (mOnConfirmDelegator != null)
		{
			mOnConfirmDelegator();
		}
	}
	
	protected void UpdateTime()
	{
		// Fires the confirm once: with Start at t=10 it triggers on the first call at or after
		// t=15, then zeroes mToScene so it does not repeat.
		if (mToScene == 0.0f)
		{
			return;
		}
		
		if (MainController.curTime >= mToScene + TIMEOVER_SECOND)
		{
			mToScene	= 0f;
			OnClickConfirm();
		}
	}
}
