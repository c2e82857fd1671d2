/*
 * Popup for one administrative state. It shows up to three resource costs, a localized
 * description, and one status row for each land index in the state. Awake hides every cost slot,
 * and SetInfo turns on only the slots it fills. Each land row is created from the prefab under the
 * grid transform at the same index. The row is set to occupied, attacked or not linked, based on
 * the user's block, DataManager's stateDominion and the attacked set passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIDominionLandAdminInfo : TKPopup
{
    /// <summary>
    /// There are three cost slots but four cost kinds. Positive costs fill the slots in the order
    /// rice, gold, workforce, library. For example, if all four are positive, costIdx reaches 3
    /// after workforce and the library cost is not shown.
    /// </summary>
    private const int MAX_COST_COUNT = 3;
    private const int MAX_INVASION_COUNT = 6;

    public UILabel m_Title;

    public UITexture[] m_CostIconTexture = new UITexture[MAX_COST_COUNT];
    public UILabel[] m_CostLabel = new UILabel[MAX_COST_COUNT];

    public UILabel m_DetailInfoLabel;
    public UnityEngine.GameObject m_AdminInfoStateFab;
    /// <summary>
    /// Row i goes under grid transform i, so UIndexList must not have more entries than this array
    /// (6).
    /// </summary>
    public UnityEngine.Transform[] m_transInvasionGrid = new UnityEngine.Transform[6];

	public UIButton mBlankButton;

    void Awake()
    {
        // Every cost slot starts hidden, so slots SetInfo does not fill stay invisible.
        for (int i = 0; i < MAX_COST_COUNT; ++i )
        {
            NGUITools.SetActive(m_CostIconTexture[i].gameObject, false);
            NGUITools.SetActive(m_CostLabel[i].gameObject, false);
        }

        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    public void SetInfo(stDominionState state, HashSet<int> attackedLandId)
    {
        int costIdx = 0;
        if( 0 < state.costRice && costIdx < MAX_COST_COUNT)
        {
            NGUITools.SetActive(m_CostIconTexture[costIdx].gameObject, true);
            NGUITools.SetActive(m_CostLabel[costIdx].gameObject, true);
            m_CostIconTexture[costIdx].mainTexture = Resources.Load<Texture2D>("Images/UI/Dominion/icon_Rice") as Texture;

			m_CostLabel[costIdx].text = "x" + state.costRice.ToString();
			++costIdx;
        }

        if (0 < state.costGold && costIdx < MAX_COST_COUNT)
        {
            NGUITools.SetActive(m_CostIconTexture[costIdx].gameObject, true);
            NGUITools.SetActive(m_CostLabel[costIdx].gameObject, true);
			m_CostIconTexture[costIdx].mainTexture = Resources.Load<Texture2D>("Images/UI/Dominion/icon_Gold") as Texture;
			m_CostLabel[costIdx].text = "x" + state.costGold.ToString();
			++costIdx;
        }

        if (0 < state.costWorkForce && costIdx < MAX_COST_COUNT)
        {
            NGUITools.SetActive(m_CostIconTexture[costIdx].gameObject, true);
            NGUITools.SetActive(m_CostLabel[costIdx].gameObject, true);
			m_CostIconTexture[costIdx].mainTexture = Resources.Load<Texture2D>("Images/UI/Dominion/icon_Hammer") as Texture;
			m_CostLabel[costIdx].text = "x" + state.costWorkForce.ToString();
			++costIdx;
        }

        if (0 < state.costLibrary && costIdx < MAX_COST_COUNT)
        {
            NGUITools.SetActive(m_CostIconTexture[costIdx].gameObject, true);
            NGUITools.SetActive(m_CostLabel[costIdx].gameObject, true);
			m_CostIconTexture[costIdx].mainTexture = Resources.Load<Texture2D>("Images/UI/Dominion/icon_Book") as Texture;
			m_CostLabel[costIdx].text = "x" + state.costLibrary.ToString();
			++costIdx;
        }

        m_DetailInfoLabel.text = DataManager.TEXT(state.desc);

        for( int i=0; i<state.UIndexList.Length; ++i )
        {
            GameObject go = NGUITools.AddChild(m_transInvasionGrid[i].gameObject, m_AdminInfoStateFab.gameObject);
            bool added = false;

            // The checks are not exclusive. The user's own block or any stateDominion land sets
            // OccupyState, then a match in attackedLandId calls SetInfo again with AttackState.
            // For example, an index that is both occupied and attacked ends as AttackState.
            if (state.UIndexList[i] == DataManager.userInfo.BlockUID)
            {
                go.GetComponent<AdminInfoState>().SetInfo(AdminInfoState.EState.OccupyState, state.UIndexList[i]);
                added = true;
            }

            foreach (stDominionLand dominion in DataManager.instance.stateDominion)
            {
                if (dominion.nLandIndex == state.UIndexList[i] )
                {
                    go.GetComponent<AdminInfoState>().SetInfo(AdminInfoState.EState.OccupyState, state.UIndexList[i]);
                    added = true;
                    break;
                }
            }

            foreach (int id in attackedLandId)
            {
                if (id == state.UIndexList[i])
                {
                    go.GetComponent<AdminInfoState>().SetInfo(AdminInfoState.EState.AttackState, state.UIndexList[i]);
                    added = true;
                    break;
                }
            }

            // A row with no match in any of the three checks becomes NotLinkedState.
            if (!added)
                go.GetComponent<AdminInfoState>().SetInfo(AdminInfoState.EState.NotLinkedState, state.UIndexList[i]);
        }
    }
}
