/*
 * A scroll-list row showing one team buff: its title, member adjutant slots and buff value lines.
 * Awake fills the adjutant array with slots spawned under grid from a prefab. The list calls
 * OnSetItemData with an stTeamBuff, which goes to Init; Init rebuilds the row unless it already
 * shows the same buff id.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUITeamBuffItem : BaseListItem
{
    private const int MAX_ADJUTANT = 5;
    private const int MAX_BUFF = 5;
    public UILabel lbTitle;
    public UIGrid grid;

    /// <summary>
    /// Awake replaces each entry with a freshly spawned prefab instance, one per array slot.
    /// </summary>
    public NGUIAdjutantSlot[] adjutant = new NGUIAdjutantSlot[ MAX_ADJUTANT ];
    public UILabel[] buffDes = new UILabel[ MAX_BUFF ];
    public UIGrid grid2;

    protected stTeamBuff m_info;

	// Use this for initialization
	void Awake()
    {
        GameObject prefab = MainController.dataMgr.LoadNGUIPrefab( "NGUI_PRF_AdjutantSlot" );

        for( int i = 0; i < adjutant.Length; i++ )
        {
            GameObject obj = NGUITools.AddChild( grid.gameObject, prefab );
            adjutant[ i ] = obj.GetComponent<NGUIAdjutantSlot>();
        }

        grid.Reposition();
	}

    public void Init( stTeamBuff info )
    {
        // Returns early for the same buff id, so a recycled row showing that buff keeps its
        // current slots.
        if( m_info.m_Id == info.m_Id ){ return; }

        m_info = info;

        lbTitle.text = DataManager.TEXT( info.m_Desc );

        // Member i drives slot i, so m_MemberName must not be longer than the adjutant array.
        // Null, empty or NONE names clear the slot. Otherwise the slot shows the first adjutant
        // data matching that name key; with no match the slot is left as it was.
        for( int i = 0; i < info.m_MemberName.Length; i++ )
        {
            if( !string.IsNullOrEmpty( info.m_MemberName[ i ] ) && info.m_MemberName[ i ] != "NONE" )
            {
                List<stAdjutantData> buff = DataManager.GetAdjutantByNameKey( info.m_MemberName[ i ] );
                if( buff.Count > 0 )
                {
                    // A display-only adjutant built from the first match, flagged open and locked,
                    // then switched to deck-buff presentation.
                    stAdjutant st = new stAdjutant();
                    stAdjutantData data = buff[ 0 ];
                    st.strDefaultKey = data.strKey;
                    st.isLock = st.isOpen = true;

                    adjutant[ i ].SetAdjutant( st, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
					adjutant[ i ].SetDeckBuffMode();
                }
            }
            else                
            {
                adjutant[ i ].SetEmpty();
            }
        }

        // Loops over m_BuffValue but indexes m_BuffType and buffDes with the same i, so both must
        // be at least as long.
        for( int i = 0; i < info.m_BuffValue.Length; i++ )
        {
            if( info.m_BuffType[ i ] == "NONE" || string.IsNullOrEmpty( info.m_BuffType[ i ] ) )
            {
                NGUITools.SetActive( buffDes[ i ].gameObject, false );
            }
            else
            {
                NGUITools.SetActive( buffDes[ i ].gameObject, true );

                // Non-negative values get an explicit plus: value 10 gives "Text + 10%". A
                // negative value keeps its own minus after one space: -5 gives "Text -5%".
                string mark = " ";
                if( info.m_BuffValue[ i ] >= 0 ) mark = " + ";

                buffDes[ i ].text = DataManager.TEXT( info.m_BuffType[ i ] ) + mark + info.m_BuffValue[ i ] + "%";
            }
        }

        // grid2 is optional; when present it re-lays out the buff lines after their visibility
        // changes.
        if( grid2 != null )
        {
            grid2.Reposition();
        }
    }

    public override void OnSetItemData( int index, object val )
    {
        this.index = index;
        Init( ( stTeamBuff )val );
    }
}
