/*
 * The overhead labels for one guild-war unit. SetMode shows the name, the battle point or neither
 * by changing label alpha, and SetPos moves the object. UpdateState refreshes the connection
 * label, battle point and death state from a stSquadMember.
 */
using UnityEngine;

// GuildWar UnitInfo
public class NGUIGuildUnitInfo : MonoBehaviour 
{
	public UILabel nameLabel;
	public UILabel bpLabel;
	public UILabel connectLabel;
	public Transform target;

	public bool isEnemy; 

	/// <summary>
	/// Colors are given as 0–255 RGB values divided down to Unity's 0–1 range.
	/// </summary>
	public Color redColor = new Color(201.0f/255.0f, 43.0f/255.0f, 60.0f/255.0f);
	public Color blueColor = new Color(64.0f/255.0f, 114.0f/255.0f, 230.0f/255.0f);

	public enum EMode
	{
		NONE,
		NAMEMODE, 
		BPMODE,
	};
	
	/// <summary>
	/// Because the field starts at NONE, a first SetMode(NONE) returns early and leaves the label
	/// alphas as set in the editor.
	/// </summary>
	public EMode eMode = EMode.NONE;

	void Awake()
	{
	}

	void Start()
	{
		if(connectLabel != null)
		{
			// Allies get the "No connection" text, while enemies get empty text even though the
			// label is still activated.
			string text = DataManager.TEXT("No connection");
			if(isEnemy)
			{
				text = string.Empty;
			}
			connectLabel.text = text;

			NGUITools.SetActive(connectLabel.gameObject, true);

		}
	}

	public void SetName(string text)
	{
		if(nameLabel != null)
		{
			// Enemy names are drawn in blueColor and all other names in redColor.
			if(isEnemy)
			{
				nameLabel.color = blueColor;
			}
			else
			{
				nameLabel.color = redColor;
			}

			nameLabel.text = text;
		}
	}

	public void SetBattlePoint(int point)
	{
		if(bpLabel != null)
		{
			// "{0:n}" adds group separators and two decimals, so 1234 shows as "1,234.00" under
			// en-US. UpdateState writes the same label as plain digits.
			bpLabel.text = string.Format("{0:n}", point);
		}

	}

	public void SetMode(EMode mode)
	{
		if(eMode == mode)
			return;

		eMode = mode;
		if(mode == EMode.NAMEMODE)
		{
			if(nameLabel != null)
			{
				nameLabel.alpha = 1f;
			}
			if(bpLabel != null)
			{
				bpLabel.alpha = 0f;
			}
		}
		else if(mode == EMode.BPMODE)
		{
			if(nameLabel != null)
			{
				nameLabel.alpha = 0f;
			}
			if(bpLabel != null)
			{
				bpLabel.alpha = 1f;
			}
		}
		else if(mode == EMode.NONE)
		{
			if(nameLabel != null)
			{
				nameLabel.alpha = 0f;
			}
			if(bpLabel != null)
			{
				bpLabel.alpha = 0f;
			}
		}
	}

	public void UpdateState(stSquadMember squad)
	{

		// The connection label is visible only while RacingState is exactly "AI".
		if(squad.RacingState == "AI")
		{
			if( connectLabel != null)
			{
				NGUITools.SetActive(connectLabel.gameObject, true);
			}
		}
		else
		{
			if( connectLabel != null)
			{
				NGUITools.SetActive(connectLabel.gameObject, false);
			}
		}

		if( bpLabel != null)
		{
			int cp = GuildWarTactics.CalculateBattlePoint(squad.sLeader, squad.HP, squad.fSkill);
			bpLabel.text = cp.ToString();
		}


		// A dead unit hides all three labels, and nothing in this class turns the name and
		// battle-point labels back on.
		if(squad.IsDie() == true)
		{
			if( nameLabel != null)
			{
				NGUITools.SetActive(nameLabel.gameObject, false);
			}

			if(bpLabel != null)
			{
				NGUITools.SetActive(bpLabel.gameObject, false);
			}

			if( connectLabel != null)
			{
				NGUITools.SetActive(connectLabel.gameObject, false);
			}
		}
	}

	public void SetPos(Vector3 pos)
	{
		gameObject.transform.position = pos;
	}
}
