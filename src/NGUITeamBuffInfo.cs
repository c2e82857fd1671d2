/*
 * Fills a scroll list with team buff entries from DataManager's table: either all of them, or only
 * those whose member names include a given adjutant's buff key. It also sets panel depths. Awake
 * caches this object's UIPanel, which SetDepth relies on, so SetDepth must not run before Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUITeamBuffInfo : MonoBehaviour
{
    public AdvenceListContent scrollViewContent;
    protected UIPanel m_panel;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        m_panel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Puts the scroll view's parent panel one depth above this panel; for example, tar 10 gives
    /// the list depth 11 so it draws in front.
    /// </summary>
    public void SetDepth( int tar )
    {
        m_panel.depth = tar;

        if( scrollViewContent != null )
        {
            UIPanel scrollV = scrollViewContent.transform.parent.GetComponent<UIPanel>();

            if( scrollV != null )
            {
                scrollV.depth = tar + 1;
            }
        }
    }

    public void Init()
    {
        List<object> list = new List<object>();

        foreach( stTeamBuff info in DataManager.m_TeamBuffTable.Values )
        {
            list.Add( (object)info );
        }

        scrollViewContent.setData( list, false, true );
    }

    /// <summary>
    /// A buff is kept when any of its member names equals the adjutant's buffKey. The break adds
    /// each buff at most once. If the adjutant data is not found, the list is not touched.
    /// </summary>
    public void Init( stAdjutant adj )
    {
        stAdjutantData adjData;

        if( DataManager.GetAdjutantData( adj.strDefaultKey, out adjData ) )
        {
            List<object> list = new List<object>();

            foreach( stTeamBuff info in DataManager.m_TeamBuffTable.Values )
            {
                for( int i = 0; i < info.m_MemberName.Length; i++ )
                {
                    if( info.m_MemberName[ i ] == adjData.buffKey )
                    {
                        list.Add( (object)info );
                        break;
                    }
                }
            }

            scrollViewContent.setData( list, false, true );
        }
    }

    public void OnClose()
    {
        GameObject.Destroy( gameObject );
    }
}
