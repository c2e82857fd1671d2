/*
 * Holds the state of an invasion and passes events to the dominion scene through a static queue.
 * Callers set Defender, Attacker, Value1 and Value2, then call AddMessage, which snapshots those
 * together with up to four boxed payloads. The scene must call UpdateMessage, which takes the
 * oldest message and sends it to the matching SelectDominionScene3D handler. IsInvasion reports
 * whether a defender is set. EndInvasion clears that state and the user's stored invasion record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvasionManager : MonoBehaviour
{
	/// <summary>
	/// A queued event holds the defender, attacker and two values copied when it was added, plus
	/// untyped payloads. What each payload means depends on type, as UpdateMessage unboxes them.
	/// </summary>
	public struct stMessage
	{
		public enum EMessgeType
		{
			REFRESH,
			ATTACK,
			MYWIN,
			BATTLE_ENTRUST_START,
			BATTLE_ENTRUST_HP,
			BATTLE_ENTRUST_NEXTSLOT,
			BATTLE_ENTRUST_DIE,
			BATTLE_ENTRUST_END,

			DEFENCER_AI_WIN,
			DEFENCER_AI_LOSE
		}

		public stMessage.EMessgeType type;

		public string Defender;

		public string Attacker;

		public int v1;

		public int v2;

		public object p;

		public object p2;

		public object p3;

		public object p4;
	}

	public static InvasionManager Instance
	{
		get
		{
			return InvasionManager.instance;
		}
	}

	public string Defender
	{
		get
		{
			return this.defender;
		}
		set
		{
			this.defender = value;
		}
	}

	public string Attacker
	{
		get
		{
			return this.attacker;
		}
		set
		{
			this.attacker = value;
		}
	}

	public int Value1
	{
		get
		{
			return this.value1;
		}
		set
		{
			this.value1 = value;
		}
	}

	public int Value2
	{
		get
		{
			return this.value2;
		}
		set
		{
			this.value2 = value;
		}
	}

	public bool InvasionFlag
	{
		get
		{
			return this.invasionFlag;
		}
		set
		{
			this.invasionFlag = value;
		}
	}

	/// <summary>The invasion this player's dominion is under, as the dominion-war packet gave it.</summary>
	public class InvasionInfo
	{
		public string strInvaderUserID = string.Empty;

		public string strInvaderNickname = string.Empty;

		public int im_nDominionUniqueID;

		public bool im_bDefenceSuccess;
		/// <summary>The invaded dominion's id as the chat support/defence requests send it.</summary>
		public string strDominionUniqueID { get { return im_nDominionUniqueID.ToString(); } }
	}

	/// <summary>
	/// Static, so it is shared by every instance. InvaderUID and invaderNickName read and write
	/// through it.
	/// </summary>
	public static InvasionInfo myInvasionInfo = new InvasionInfo();
	/// <summary>The own character on the delegated-battle board.</summary>
	public static stCharacter it { get { return DataManager.CheckSelectedChar; } }

	/// <summary>The land the invader attacks from, and the reinforcement land (0 while the land is
	/// held here).</summary>
	public int invaderLandIndex;

	public int invaderReinforcement;

	/// <summary>The account of the dominion's owner being invaded.</summary>
	public string invaderAccount = string.Empty;

	public bool isMyDominion;

	/// <summary>Outcome of the delegated battle: 1 when the winner is the player's character, and the
	/// number of adjutants lost.</summary>
	public int winnerChar;

	public int deadAdjutantCout;

	/// <summary>The land an invasion is started on, whether invading is allowed, and the land's
	/// name.</summary>
	public int TargetLandIndex;

	public bool EnableInvasion;

	public string InvasionLandName = string.Empty;
	/// <summary>The land the invasion is on: it cannot take adjutants meanwhile.</summary>
	public int dominionLandSource { get { return TargetLandIndex; } set { TargetLandIndex = value; } }

	// Other names the code reads the same values under.
	public string InvaderUID { get { return myInvasionInfo.strInvaderUserID; } set { myInvasionInfo.strInvaderUserID = value; } }
	public string invaderNickName { get { return myInvasionInfo.strInvaderNickname; } set { myInvasionInfo.strInvaderNickname = value; } }
	/// <summary>
	/// Reads the nickname from myInvasionInfo, not the private attacker field.
	/// </summary>
	public string AttackerName { get { return invaderNickName; } }

	public string[] InfoStrings;
	/// <summary>The names the delegated-battle board lists for the own side.</summary>
	public string[] winningStreak { get { return InfoStrings; } set { InfoStrings = value; } }

	public int InfoStringIndex;

	public int BackGroundIndex;

	public int StatueIndex;

	public static InvasionManager instance;

	private string defender;

	private string attacker;

	private int value1;

	private bool invasionFlag;

	private int value2;

	/// <summary>
	/// Static, so messages added through any instance go into one list and stay there when instance
	/// is replaced.
	/// </summary>
	private static List<InvasionManager.stMessage> messageQueue = new List<InvasionManager.stMessage>();

	private void Awake()
	{
		// A later component's Awake overwrites this, so Instance returns the most recently woken
		// one.
		InvasionManager.instance = this;
	}

	public void AddMessage(InvasionManager.stMessage.EMessgeType type, object p = null, object p2 = null, object p3 = null, object p4 = null)
	{
		// Copies the current fields by value, so changing Defender or Value1 afterwards does not
		// alter messages already queued.
		InvasionManager.stMessage stMessage = default(InvasionManager.stMessage);
		stMessage.type = type;
		stMessage.Defender = this.defender;
		stMessage.Attacker = this.attacker;
		stMessage.v1 = this.value1;
		stMessage.v2 = this.value2;
		stMessage.p = p;
		stMessage.p2 = p2;
		stMessage.p3 = p3;
		stMessage.p4 = p4;
		InvasionManager.messageQueue.Add(stMessage);
	}

	public void UpdateMessage(SelectDominionScene3D scene)
	{
		if (InvasionManager.messageQueue.Count <= 0)
		{
			return;
		}
		InvasionManager.stMessage stMessage = InvasionManager.messageQueue[0];
		// Only one message is handled per call, so three queued messages need three calls.
		InvasionManager.messageQueue.RemoveAt(0);
		if (stMessage.type == InvasionManager.stMessage.EMessgeType.REFRESH)
		{
			// REFRESH passes -1 and 0 as the notice values, while ATTACK forwards the stored v1
			// and v2.
			scene.RefreshInvasionNotice(-1, 0);
			scene.OnProcessDominionList();
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.ATTACK)
		{
			scene.RefreshInvasionNotice(stMessage.v1, stMessage.v2);
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.MYWIN)
		{
			scene.OnDominionWin();
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.DEFENCER_AI_WIN)
		{
			scene.OnDominionDefencerAIWin(true);
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.DEFENCER_AI_LOSE)
		{
			scene.OnDominionDefencerAIWin(false);
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.BATTLE_ENTRUST_START)
		{
			// These payloads must be boxed ints. A null or any other type makes the unbox cast
			// throw, and by then the message has already been removed.
			int startIndex = (int)stMessage.p;
			int fEndIndex = (int)stMessage.p2;
			scene.OnBattleEntrustStart(startIndex, fEndIndex);
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.BATTLE_ENTRUST_HP)
		{
			int slotIndex = (int)stMessage.p;
			int hp = (int)stMessage.p2;
			// The string casts accept null, so fInfoString and sprName may be null.
			string fInfoString = (string)stMessage.p3;
			string sprName = (string)stMessage.p4;
			scene.OnBattleEntrustHP(slotIndex, hp, fInfoString, sprName);
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.BATTLE_ENTRUST_NEXTSLOT)
		{
			int forbiddenIndex = (int)stMessage.p;
			int fmostLeftIndex = (int)stMessage.p2;
			scene.OnBattleEntrustNextSlot(forbiddenIndex, fmostLeftIndex);
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.BATTLE_ENTRUST_DIE)
		{
			int dieIndex = (int)stMessage.p;
			int fmostLeftIndex2 = (int)stMessage.p2;
			string fInfoString2 = (string)stMessage.p3;
			string sprName2 = (string)stMessage.p4;
			scene.OnBattleEntrustDie(dieIndex, fmostLeftIndex2, fInfoString2, sprName2);
		}
		else if (stMessage.type == InvasionManager.stMessage.EMessgeType.BATTLE_ENTRUST_END)
		{
			// Here p must be a boxed bool.
			bool nHeroTurn = (bool)stMessage.p;
			scene.OnBattleEntrustEnd(nHeroTurn);
		}
	}

	public bool IsInvasion()
	{
		// True only for a non-empty defender. Attacker, the values and invasionFlag are not
		// checked.
		return !string.IsNullOrEmpty(this.defender) && true;
	}

	public void EndInvasion()
	{
		this.defender = string.Empty;
		this.attacker = string.Empty;
		this.value1 = 0;
		this.value2 = 0;
		this.invasionFlag = false;
		// The fields above are cleared even when there is no user data. Only the stored invasion
		// time and JSON depend on it.
		if (DataManager.MyUserData == null)
		{
			return;
		}
		DataManager.MyUserData.InvasionTime = DateTime.MinValue;
		DataManager.MyUserData.InvasionJson = string.Empty;
	}
}
