/*
 * Shows the player's adjutant equipment as a sorted, scrollable grid, with optional empty slots
 * and an expand slot at the end. A caller registers click callbacks, sets up the layout and passes
 * items to MakeList. MakeList copies them, and one of the OnClickSort handlers sorts the copy with
 * a matching comparer and sets makeListPending. The next Update sees that flag and starts a
 * coroutine. It wraps each item in an NGUISelectAdjutantEquipData, restores check marks, appends
 * empty and expand entries and hands the list to the scroll view. The sort arrow's flip also
 * stores the current sort direction, and the chosen sort can be saved to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class NGUISelectAdjutantEquip : MonoBehaviour
{
    /// <summary>
    /// First sort key for every comparer. With EQUIP_FIRST, an item whose equipAdjutantID matches
    /// either adjutant slot of the selected character comes before one that does not. NONE and
    /// COMPARE_FIRST return 0. The sign is never applied here, so equipped items come first in both
    /// directions.
    /// </summary>
    private static int SortFirstStub(int sign, stAdjutantEquipItem _a, stAdjutantEquipItem _b)
    {
        if ( NGUISelectAdjutantEquip.EFirstSortType.NONE == NGUISelectAdjutantEquip.firstSortType ) return 0;

        int ret = 0;

        if ( NGUISelectAdjutantEquip.firstSortType == NGUISelectAdjutantEquip.EFirstSortType.EQUIP_FIRST ) {
            // Equip 된 것이 먼저 오도록.
            if ( string.IsNullOrEmpty( DataManager.CheckSelectedChar.Adjutant[ 0 ] ) && DataManager.CheckSelectedChar.Adjutant[ 1 ].Equals( _a.equipAdjutantID ) ) {
                ret = 0; // No need to change.
            }
            else {
                if ( DataManager.CheckSelectedChar.Adjutant[ 0 ].Equals( _a.equipAdjutantID ) || DataManager.CheckSelectedChar.Adjutant[ 1 ].Equals( _a.equipAdjutantID ) ) ret = -1;
                if ( DataManager.CheckSelectedChar.Adjutant[ 0 ].Equals( _b.equipAdjutantID ) || DataManager.CheckSelectedChar.Adjutant[ 1 ].Equals( _b.equipAdjutantID ) ) ret = 1;
            }
        }

        return ret;
    }
    /// <summary>
    /// Last tie-break chain: base grade, then localized name, then equipAdjutantID, each multiplied
    /// by sign. It returns 0 when either item is null or its definition cannot be found.
    /// </summary>
    private static int SortLastStub(int sign, stAdjutantEquipItem _a, stAdjutantEquipItem _b)
    {
        if ( null == _a ) return 0;
        if ( null == _b ) return 0;

        stAdjutantItem a_item;
        if ( false == DataManager.GetAdjutantItem( _a.id, out a_item ) ) return 0;
        stAdjutantItem b_item;
        if ( false == DataManager.GetAdjutantItem( _b.id, out b_item ) ) return 0;

        int ret = sign * a_item.grade_default.CompareTo( b_item.grade_default );

        if ( 0 == ret ) ret = sign * DataManager.TEXT( a_item.name ).CompareTo( DataManager.TEXT( b_item.name ) );
        // ArrayList.Sort is not stable, so this final key is what gives items with equal grade and
        // name a repeatable order.
        if ( 0 == ret ) ret = sign * _a.equipAdjutantID.CompareTo( _b.equipAdjutantID );

        return ret;
    }

    /// <summary>
    /// Sorts by localized name after the equipped-first key, and SortLastStub breaks remaining
    /// ties.
    /// </summary>
    public class ComparerAdjutantName : IComparer
    {
        private int sign;

        public ComparerAdjutantName(bool ascending)
        {
            // For example, ascending false gives sign -1, so a CompareTo result of 1 becomes -1
            // and the larger item goes first.
            this.sign = ( !ascending ) ? -1 : 1;
        }

        public int Compare(object _a, object _b)
        {
            stAdjutantEquipItem a = (stAdjutantEquipItem)_a;
            stAdjutantEquipItem b = (stAdjutantEquipItem)_b;

            stAdjutantItem a_item;
            // If a definition lookup fails, the item compares equal to everything, so where it
            // lands after sorting is not defined.
            if ( false == DataManager.GetAdjutantItem( a.id, out a_item ) ) return 0;
            stAdjutantItem b_item;
            if ( false == DataManager.GetAdjutantItem( b.id, out b_item ) ) return 0;

            int ret = NGUISelectAdjutantEquip.SortFirstStub( this.sign, a, b );

            if ( 0 == ret ) ret = this.sign * ( DataManager.TEXT( a_item.name ).CompareTo( DataManager.TEXT( b_item.name ) ) );
            if ( 0 == ret ) ret = NGUISelectAdjutantEquip.SortLastStub( this.sign, a, b );

            return ret;
        }
    }

    /// <summary>
    /// Sorts by the definition's grade_default after the equipped-first key.
    /// </summary>
    public class ComparerAdjutantRating : IComparer
    {
        private int sign;

        public ComparerAdjutantRating(bool ascending)
        {
            this.sign = ( !ascending ) ? -1 : 1;
        }

        public int Compare(object _a, object _b)
        {
            stAdjutantEquipItem a = (stAdjutantEquipItem)_a;
            stAdjutantEquipItem b = (stAdjutantEquipItem)_b;

            // SortFirstStub runs before the lookups, but a failed lookup still returns 0 and
            // throws away its result.
            int ret = NGUISelectAdjutantEquip.SortFirstStub( this.sign, a, b );

            stAdjutantItem a_item;
            if ( false == DataManager.GetAdjutantItem( a.id, out a_item ) ) return 0;
            stAdjutantItem b_item;
            if ( false == DataManager.GetAdjutantItem( b.id, out b_item ) ) return 0;

            if ( 0 == ret ) ret = this.sign * ( a_item.grade_default.CompareTo( b_item.grade_default ) );
            if ( 0 == ret ) ret = NGUISelectAdjutantEquip.SortLastStub( this.sign, a, b );

            return ret;
        }
    }

    /// <summary>
    /// Sorts by total attack-rate effect: the equip item's own effect plus its definition's effect,
    /// both read under DataManager.m_nEF_AP_UP_RATE.
    /// </summary>
    public class ComparerAdjutantATT : IComparer
    {
        private int sign;

        public ComparerAdjutantATT(bool ascending)
        {
            this.sign = ( !ascending ) ? -1 : 1;
        }

        public int Compare(object _a, object _b)
        {
            stAdjutantEquipItem a = (stAdjutantEquipItem)_a;
            stAdjutantEquipItem b = (stAdjutantEquipItem)_b;

            float a_val = a.GetEffect( DataManager.m_nEF_AP_UP_RATE, false );
            float b_val = b.GetEffect( DataManager.m_nEF_AP_UP_RATE, false );

            stAdjutantItem a_item;
            if ( false == DataManager.GetAdjutantItem( a.id, out a_item ) ) return 0;
            stAdjutantItem b_item;
            if ( false == DataManager.GetAdjutantItem( b.id, out b_item ) ) return 0;

            // For example, 5 on the equip item and 10 on its definition give this item a value of
            // 15.
            a_val += a_item.GetEffect( DataManager.m_nEF_AP_UP_RATE, false );
            b_val += b_item.GetEffect( DataManager.m_nEF_AP_UP_RATE, false );

            int ret = NGUISelectAdjutantEquip.SortFirstStub( this.sign, a, b );

            if ( 0 == ret ) ret = this.sign * ( a_val.CompareTo( b_val ) );
            if ( 0 == ret ) ret = NGUISelectAdjutantEquip.SortLastStub( this.sign, a, b );

            return ret;
        }
    }

    /// <summary>
    /// Same as the attack comparer but with the m_nEF_DP_UP effect key.
    /// </summary>
    public class ComparerAdjutantDEF : IComparer
    {
        private int sign;

        public ComparerAdjutantDEF(bool ascending)
        {
            this.sign = ( !ascending ) ? -1 : 1;
        }

        public int Compare(object _a, object _b)
        {
            stAdjutantEquipItem a = (stAdjutantEquipItem)_a;
            stAdjutantEquipItem b = (stAdjutantEquipItem)_b;

            float a_val = a.GetEffect( DataManager.m_nEF_DP_UP, false );
            float b_val = b.GetEffect( DataManager.m_nEF_DP_UP, false );

            stAdjutantItem a_item;
            if ( false == DataManager.GetAdjutantItem( a.id, out a_item ) ) return 0;
            stAdjutantItem b_item;
            if ( false == DataManager.GetAdjutantItem( b.id, out b_item ) ) return 0;

            a_val += a_item.GetEffect( DataManager.m_nEF_DP_UP, false );
            b_val += b_item.GetEffect( DataManager.m_nEF_DP_UP, false );

            int ret = NGUISelectAdjutantEquip.SortFirstStub( this.sign, a, b );

            // Equal float sums go on to SortLastStub.
            if ( 0 == ret ) ret = this.sign * ( a_val.CompareTo( b_val ) );
            if ( 0 == ret ) ret = NGUISelectAdjutantEquip.SortLastStub( this.sign, a, b );

            return ret;
        }
    }

    /// <summary>
    /// Sorts by summed HP effect, the same way as the attack comparer.
    /// </summary>
    public class ComparerAdjutantHP : IComparer
    {
        private int sign;

        public ComparerAdjutantHP(bool ascending)
        {
            this.sign = ( !ascending ) ? -1 : 1;
        }

        public int Compare(object _a, object _b)
        {
            stAdjutantEquipItem a = (stAdjutantEquipItem)_a;
            stAdjutantEquipItem b = (stAdjutantEquipItem)_b;

            // The effect key is looked up by name through GetStringDefine on every comparison
            // instead of being read from a DataManager field.
            int hp_key = DataManager.GetStringDefine( "EF_HP_UP" );

            float a_val = a.GetEffect( hp_key, false );
            float b_val = b.GetEffect( hp_key, false );

            stAdjutantItem a_item;
            if ( false == DataManager.GetAdjutantItem( a.id, out a_item ) ) return 0;
            stAdjutantItem b_item;
            if ( false == DataManager.GetAdjutantItem( b.id, out b_item ) ) return 0;

            a_val += a_item.GetEffect( hp_key, false );
            b_val += b_item.GetEffect( hp_key, false );

            int ret = NGUISelectAdjutantEquip.SortFirstStub( this.sign, a, b );

            if ( 0 == ret ) ret = this.sign * ( a_val.CompareTo( b_val ) );
            if ( 0 == ret ) ret = NGUISelectAdjutantEquip.SortLastStub( this.sign, a, b );

            return ret;
        }
    }

    //--------------------------------------------//
    private NGUISelectAdjutantEquipData.OnAdjutantItemClick onItemClick;
    /// <summary>
    /// Handlers set by RegisterCallback and copied into every data entry built for the scroll view
    /// and into AddEmptySlot's entries.
    /// </summary>
    private NGUISelectAdjutantEquipData.OnExpandAdjutantSlot onExpandSlot;

    /// <summary>
    /// Inspector-serialized group of the widgets that this component shows, hides, moves and
    /// resizes.
    /// </summary>
    [System.Serializable]
    public class NGUIWidget
    {
        public AdvenceListContent scrollViewContent;            // advance scroll view.
        public UIPanel            scollViewPanel;
        public UILabel            ownedAdjutantLabel;
        public UIButton           sortButton;                   // 정렬버튼.
        public UILabel            sortNameLabel;
        public UITexture          sortArrowTexture;
        public UIPanel            sortButtonContainer_Default;
        public UITexture          frameTexture;
        public UIPanel            uiPanel;
        public UIPanel            uiScrollViewPanel;
    };

    public NGUIWidget nguiWidget;

    /// <summary>
    /// PlayerPrefs key used by SaveSort; an empty key turns saving off. Awake resets it to empty,
    /// so SortSaveKey must be set after the component has woken.
    /// </summary>
    protected string sortSaveKey = string.Empty;

    public enum EFirstSortType
    {
        NONE,

        EQUIP_FIRST,
        COMPARE_FIRST,
    }
    /// <summary>
    /// Static, so every instance shares this setting and all comparers read it.
    /// </summary>
    public static EFirstSortType firstSortType = EFirstSortType.EQUIP_FIRST;

    public enum ESortType
    {
        NONE,
        RATING,
        NAME,
        ATT,
        DEF,
        HP
    };

    /// <summary>
    /// Private copy of the items passed to MakeList. Sorting and RemoveAdjutantEquipItem change
    /// this copy, not the caller's list.
    /// </summary>
    protected ArrayList itemList;
    protected UIPanel sortPanel;
    /// <summary>
    /// Holds the last chosen sort. GetAsscendingByCurrentType compares against it to decide whether
    /// a click flips the direction.
    /// </summary>
    protected ESortType sortType;

    protected bool hideEmpty;
    /// <summary>
    /// Set by each sort handler and cleared by Update, so several sorts in one frame lead to a
    /// single rebuild.
    /// </summary>
    protected bool makeListPending = false;
    /// <summary>
    /// When true, the rebuild checks again every item whose equipAdjutantID was checked before.
    /// </summary>
    public bool isKeepCheck = false;
    protected List<string> checkedItemIds = new List<string>();

    public ESortType SortType { set { this.sortType = value; } }
    public ESortType curSortMode { get { return this.sortType; } set { this.sortType = value; } }
    public string SortSaveKey { set { this.sortSaveKey = value; } }

    protected bool selectMode = false;
    public bool SelectMode { set { this.selectMode = value; } }

    public AdvenceListContent.OnFirstMakeList onFirstMakeList;
    public AdvenceListContent.OnFinishedMakeList onFinishedMakeList;

    //--------------------------------------------//
    private void Awake()
    {
        // TText 계열에 Localize Message.
        BroadcastMessage( "OnLocalize", null, SendMessageOptions.DontRequireReceiver );

        // The sort choice panel starts hidden; OnClickSort shows it.
        NGUITools.SetActive( this.nguiWidget.sortButtonContainer_Default.gameObject, false );
        this.sortPanel = this.nguiWidget.sortButtonContainer_Default;

        this.sortSaveKey = string.Empty;
    }

    public void RegisterCallback( NGUISelectAdjutantEquipData.OnAdjutantItemClick clickCallback, NGUISelectAdjutantEquipData.OnExpandAdjutantSlot expandCallback = null )
    {
        this.onItemClick = clickCallback;
        // The expand callback is optional and stays null when it is left out.
        this.onExpandSlot = expandCallback;
    }

    void OnClickAdjantEquipmentReinforce()
    {

    }

    public void SetOnlyScollViewMode( bool enable )
    {
        // Hides or shows the label, the sort controls and the frame together, so that only the
        // scroll view is left when enable is true.
        NGUITools.SetActive( this.nguiWidget.ownedAdjutantLabel.gameObject, !enable );
        NGUITools.SetActive( this.nguiWidget.sortButton.gameObject, !enable );
        NGUITools.SetActive( this.nguiWidget.sortButtonContainer_Default.gameObject, !enable );
        NGUITools.SetActive( this.nguiWidget.frameTexture.gameObject, !enable );
    }

    public void EnableOwnedAdjutantLabel( bool enable )
    {
        NGUITools.SetActive( this.nguiWidget.ownedAdjutantLabel.gameObject, enable );
    }

    public void EnableSortButton( bool enable )
    {
        NGUITools.SetActive( this.nguiWidget.sortButton.gameObject, enable );
        NGUITools.SetActive( this.nguiWidget.sortButtonContainer_Default.gameObject, enable );
    }

    /// <summary>
    /// MakeList passes this as _force; true makes the next sort descending no matter what the arrow
    /// shows.
    /// </summary>
    bool forceSort = false;
    /// <summary>
    /// Sets the direction the next MakeList will use. With true, forceSort becomes false and the
    /// flip Vertically. MakeList then asks for the same type, reads Vertically and picks ascending.
    /// With false, forceSort becomes true and the sort is descending. If sortType is NONE, MakeList
    /// sorts by rating, which counts as a new type, so the result is descending either way.
    /// </summary>
    public void SetAccending( bool ascending )
    {
        this.forceSort = !ascending;

        if ( ascending ) {
            this.nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
        }
        else {
            this.nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Nothing;
        }
    }

    public void SetSortButtonPos( float _dx, float _dy, float _dz )
    {
        this.nguiWidget.sortButton.gameObject.transform.localPosition = new Vector3( _dx, _dy, _dz );
    }

    public void SetOwnedAdjutantLabelPos( float _dx, float _dy, float _dz )
    {
        this.nguiWidget.ownedAdjutantLabel.transform.localPosition = new Vector3( _dx, _dy, _dz );
    }

    public void SetScrollViewRect( float _dx, float _dy, float _w, float _h )
    {
        this.nguiWidget.scollViewPanel.SetRect( _dx, _dy, _w, _h );
    }

    public void SetFrameSize( float _w, float _h )
    {
        // Fractions are cut off; for example, 120.7 becomes 120.
        this.nguiWidget.frameTexture.width = (int)_w;
        this.nguiWidget.frameTexture.height = (int)_h;
    }

    public void SetScrollViewoffset( float _dx, float _dy )
    {
        this.nguiWidget.scrollViewContent.offset = new Vector3( _dx, _dy );
    }

    public void SetScrollViewCount( int numPerLine )
    {
        // Values below 1 are raised to 1; for example, 0 or -3 give one item per line.
        if ( numPerLine < 1 ) numPerLine = 1;

        this.nguiWidget.scrollViewContent.lineCount = numPerLine;
    }

    public void SetScrollViewDepth( int depth )
    {
        this.nguiWidget.scollViewPanel.depth = depth;
        // One above the scroll panel so the sort choices draw over the list.
        this.nguiWidget.sortButtonContainer_Default.depth = depth + 1;
    }

    public void SetHideEmpty( bool hide )
    {
        // Read at the next rebuild and by AddEmptySlot. When it is true, no empty or expand
        // entries are added.
        this.hideEmpty = hide;
    }

    /// <summary>
    /// Copies the items, clears the view and sorts again using the current sortType, or by rating
    /// for NONE. The rebuild waits for the next Update. Every element must be an
    /// stAdjutantEquipItem, or the foreach cast throws.
    /// </summary>
    public void MakeList( ArrayList dataList )
    {
        ArrayList new_list = new ArrayList();
        foreach ( stAdjutantEquipItem item in dataList ) {
            new_list.Add( item );
        }

        this.itemList = new_list;
        this.nguiWidget.scrollViewContent.Clear();

        switch ( this.sortType ) {
        case ESortType.NAME:   OnClickSortName( this.forceSort   ); break;
        case ESortType.RATING: OnClickSortRating( this.forceSort ); break;
        case ESortType.ATT:    OnClickSortATT( this.forceSort    ); break;
        case ESortType.DEF:    OnClickSortDEF( this.forceSort    ); break;
        case ESortType.HP:     OnClickSortHP( this.forceSort     ); break;
        default:               OnClickSortRating( this.forceSort ); break;
        }
    }

    void Update()
    {
        if ( makeListPending ) {
            makeListPending = false;
            // The scroll view is filled here, after all sorts requested this frame have finished.
            MakeList_Internal();
        }
    }

    void MakeList_Internal()
    {
		StartCoroutine(MakeAdjutantEquipItemList());
    }

    /// <summary>
    /// All the work runs before the first yield, so the list fills in the frame the coroutine
    /// starts; the yield only delays the coroutine's end by one frame.
    /// </summary>
    IEnumerator MakeAdjutantEquipItemList()
    {
        List<object> dataList = new List<object>();

        // Reads the checks from the entries currently in the scroll view before they are replaced,
        // so that isKeepCheck can restore them by id.
        checkedItemIds.Clear();
        List<stAdjutantEquipItem> checkList = CollectCheckedAdjutantEquipItem();
        if ( null != checkList && checkList.Count > 0 ) {
            for ( int i = 0; i < checkList.Count; ++i )
            {
                checkedItemIds.Add( checkList[ i ].equipAdjutantID );
            }
        }

        // Free slots are capacity minus owned items; for example, 30 slots and 12 items give 18
        // empty entries. A negative value adds none.
        int n = DataManager.g_UserData.adjutantItemSlot - this.itemList.Count;

        for ( int i = 0; i < this.itemList.Count; ++i ) {
            NGUISelectAdjutantEquipData data = new NGUISelectAdjutantEquipData();
            data.equipItem    = (stAdjutantEquipItem)this.itemList[ i ];
            data.itemState    = NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM;
            data.onItemClick  = this.onItemClick;
            data.onExpandSlot = this.onExpandSlot;

            if ( isKeepCheck ) {
                data.isChecked = false;
                if ( checkedItemIds.Contains( data.equipItem.equipAdjutantID ) ) {
                    data.isChecked = true;
                }
            }

            // During a tutorial, an item whose id contains "Tutorial" gets a fixed object name
            // from the second underscore-separated part. For example, "Tutorial_3" gives
            // "TutorialAdjutantEquipItem_3"; with no underscore, the plain name is used.
            if(Singleton<TutorialUIManager>.Instance.IsTutorial()) {
                string name = data.equipItem.equipAdjutantID;
                if (name.Contains("Tutorial")) {
                    char[] splitter = new char[] { '_' };
                    string[] split_name_list = name.Split(splitter);
                    if (null != split_name_list && split_name_list.Length > 1) {
                        data.objectName = "TutorialAdjutantEquipItem" + "_" + split_name_list[1];
                    }
                    else {
                        data.objectName = "TutorialAdjutantEquipItem";
                    }
                }
            }

            dataList.Add( data );
        }

        if ( false == hideEmpty ) {
            for ( int i = 0; i < n; ++i ) {
                NGUISelectAdjutantEquipData data = new NGUISelectAdjutantEquipData();
                data.equipItem    = null;
                data.itemState    = NGUISelectAdjutantEquipItem.EItemState.eIS_EMPTY;
                data.onItemClick  = this.onItemClick;
                data.onExpandSlot = this.onExpandSlot;

                dataList.Add( data );
            }

            // When empties are shown, one expand entry always ends the list, and AddEmptySlot
            // expects to find it last.
            NGUISelectAdjutantEquipData expandData = new NGUISelectAdjutantEquipData();
            expandData.equipItem    = null;
            expandData.itemState    = NGUISelectAdjutantEquipItem.EItemState.eIS_EXPAND;
            expandData.onItemClick  = this.onItemClick;
            expandData.onExpandSlot = this.onExpandSlot;

            dataList.Add( expandData );
        }

        // The callbacks are passed over before setData so that they apply to this build.
        this.nguiWidget.scrollViewContent.onFirstMakeList = this.onFirstMakeList;
        this.nguiWidget.scrollViewContent.onFinishedMakeList = this.onFinishedMakeList;

        this.nguiWidget.scrollViewContent.setData( dataList, false, true );

        // NGUI color markup shows the owned count in green, followed by the slot capacity, as in
        // 12/30.
        this.nguiWidget.ownedAdjutantLabel.text = DataManager.TEXT( "Owned Adju Item" ) + " " + string.Format( "[00ff00]{0}[-]/{1}", this.itemList.Count, DataManager.g_UserData.adjutantItemSlot );

		yield return null;

		yield break;
    }

    //--
    public List<stAdjutantEquipItem> CollectCheckedAdjutantEquipItem()
    {
        // Returns the equip items of checked entries in list order, or null when the scroll view
        // has no data list yet.
        List<stAdjutantEquipItem> ret = new List<stAdjutantEquipItem>();

        List<System.Object> dataList = nguiWidget.scrollViewContent.GetDataList();

        if ( null == dataList ) return null;

        foreach ( NGUISelectAdjutantEquipData data in dataList ) {
            if ( data.isChecked )
                ret.Add( data.equipItem );
        }

        return ret;
    }

    public void ClearCheckAll()
    {
        // Works on the list items already created, not on the data entries.
        List<BaseListItem> itemList = this.nguiWidget.scrollViewContent.GetItemList();
        foreach ( NGUISelectAdjutantEquipItem item in itemList ) {
            item.OnClearCheck();
        }
    }

    public void RefreshAdjutantItem()
    {
        List<BaseListItem> itemList = this.nguiWidget.scrollViewContent.GetItemList();
        foreach ( NGUISelectAdjutantEquipItem item in itemList ) {
            item.OnRefreshAdjutantItem();
        }
    }

    public void OnClickSort()
    {
        sortPanel.gameObject.SetActive( !sortPanel.gameObject.activeSelf );
    }

    /// <summary>
    /// Picks the sort direction and updates the arrow and label. If _force is false and the same
    /// type is chosen again, the arrow's flip is read as the current direction and reversed:
    /// Nothing gives descending and Vertically, and Vertically gives ascending and Nothing. A new
    /// type, or _force true, always starts descending.
    /// </summary>
    private bool GetAsscendingByCurrentType( ESortType _type, bool _force )
    {
        bool asc = false;

        if ( false == _force && sortType == _type ) {
            if ( UIBasicSprite.Flip.Nothing == this.nguiWidget.sortArrowTexture.flip ) {
                asc = false;
                this.nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
            }
            else {
                asc = true;
                this.nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Nothing;
            }
        }
        else {
            asc = false;
            this.nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
        }

        // Stored before returning so that the next click can compare against it.
        this.sortType = _type;

        switch ( this.sortType ) {
        case ESortType.NAME:   this.nguiWidget.sortNameLabel.text = DataManager.TEXT( "Name"   ); break;
        case ESortType.RATING: this.nguiWidget.sortNameLabel.text = DataManager.TEXT( "Rating" ); break;
        case ESortType.ATT:    this.nguiWidget.sortNameLabel.text = DataManager.TEXT( "ATT"    ); break;
        case ESortType.DEF:    this.nguiWidget.sortNameLabel.text = DataManager.TEXT( "DEF"    ); break;
        case ESortType.HP:     this.nguiWidget.sortNameLabel.text = DataManager.TEXT( "HP"     ); break;
        }

        return asc;
    }

    /// <summary>
    /// Each sort handler hides the sort panel, picks a direction, sorts itemList in place, marks a
    /// rebuild and saves the choice. MakeList passes forceSort as _force, and false lets a repeated
    /// type reverse the direction.
    /// </summary>
    public void OnClickSortName( bool _force )
    {
        NGUITools.SetActive(this.nguiWidget.sortButtonContainer_Default.gameObject, false);

        bool asc = GetAsscendingByCurrentType( ESortType.NAME, _force );
        IComparer comp = new ComparerAdjutantName( asc );
        this.itemList.Sort( comp );
		
		makeListPending = true;

        SaveSort( ESortType.NAME, asc );
    }

    public void OnClickSortRating( bool _force )
    {
        NGUITools.SetActive(this.nguiWidget.sortButtonContainer_Default.gameObject, false);

        bool asc = GetAsscendingByCurrentType( ESortType.RATING, _force );
        IComparer comp = new ComparerAdjutantRating( asc );
        this.itemList.Sort( comp );
		
		makeListPending = true;
        SaveSort( ESortType.RATING, asc );
    }

    public void OnClickSortATT( bool _force )
    {
        NGUITools.SetActive(this.nguiWidget.sortButtonContainer_Default.gameObject, false);

        bool asc = GetAsscendingByCurrentType( ESortType.ATT, _force );
        IComparer comp = new ComparerAdjutantATT( asc );
        this.itemList.Sort( comp );
		
		makeListPending = true;
        SaveSort( ESortType.ATT, asc );
    }

    public void OnClickSortDEF( bool _force )
    {
        NGUITools.SetActive(this.nguiWidget.sortButtonContainer_Default.gameObject, false);

        bool asc = GetAsscendingByCurrentType( ESortType.DEF, _force );
        IComparer comp = new ComparerAdjutantDEF( asc );
        this.itemList.Sort( comp );
		
		makeListPending = true;
        SaveSort( ESortType.DEF, asc );
    }

    public void OnClickSortHP( bool _force )
    {
        NGUITools.SetActive(this.nguiWidget.sortButtonContainer_Default.gameObject, false);

        bool asc = GetAsscendingByCurrentType( ESortType.HP, _force );
        IComparer comp = new ComparerAdjutantHP( asc );
        this.itemList.Sort( comp );
		
		makeListPending = true;
        SaveSort( ESortType.HP, asc );
    }

    public void ExpandSlot()
    {
        // Rebuilds from the current itemList straight away and, unlike MakeList, does not sort
        // again.
        MakeList_Internal();
    }

    private void SaveSort( ESortType _type, bool _asc )
    {
        // For example, the key "Inv" stores the type under "Inv" and 1 or 0 under "Inv_ASC".
        if ( false == string.IsNullOrEmpty( sortSaveKey ) ) {
            PlayerPrefs.SetInt( this.sortSaveKey, (int)_type );
            PlayerPrefs.SetInt( this.sortSaveKey + "_ASC", _asc ? 1 : 0 );
        }
    }

    //--
    public void AddEmptySlot( int n )
    {
        // Changes the scroll view's data list in place: it drops a trailing expand entry, appends
        // n empty entries and adds expand again, so expand stays last. With hideEmpty, only the
        // empty entries are added.
        List<System.Object> dataList = nguiWidget.scrollViewContent.GetDataList();

        if ( false == this.hideEmpty ) {
            NGUISelectAdjutantEquipData expData = (NGUISelectAdjutantEquipData)dataList[ dataList.Count - 1 ];
            if ( null != expData && expData.itemState == NGUISelectAdjutantEquipItem.EItemState.eIS_EXPAND ) {
                dataList.RemoveAt( dataList.Count - 1 );
            }
        }

        for( int i = 0; i < n; ++i ) {
            NGUISelectAdjutantEquipData data = new NGUISelectAdjutantEquipData();
            data.itemState    = NGUISelectAdjutantEquipItem.EItemState.eIS_EMPTY;
            data.onItemClick  = this.onItemClick;
            data.onExpandSlot = this.onExpandSlot;

            dataList.Add( data );
        }

        if ( false == this.hideEmpty ) {
            NGUISelectAdjutantEquipData expandData = new NGUISelectAdjutantEquipData();
            expandData.equipItem    = null;
            expandData.itemState    = NGUISelectAdjutantEquipItem.EItemState.eIS_EXPAND;
            expandData.onItemClick  = this.onItemClick;
            expandData.onExpandSlot = this.onExpandSlot;

            dataList.Add( expandData );
        }
    }

    //--
    public void UpdateAdjutantEquipInfo()
    {
        // Counts owned items whose state is "NONE" and shows that count minus one; for example, 5
        // such items show as 4 over the slot capacity.
        int chargedCount = 0;
        foreach ( stAdjutantEquipItem equip in DataManager.g_UserData.arrAdjutantItem ) {
            if ( equip.state.Equals( "NONE" ) ) chargedCount++;
        }
        chargedCount--;

        nguiWidget.ownedAdjutantLabel.text = DataManager.TEXT( "Owned Adju Item" ) + " " + string.Format( "[00ff00]{0}[-]/{1}", chargedCount, DataManager.g_UserData.adjutantItemSlot );
    }

    public void RemoveAdjutantEquipItem( stAdjutantEquipItem item )
    {
        // ArrayList.Remove takes out the first element equal to item, and the view changes only at
        // the next rebuild.
        this.itemList.Remove( item );
    }
}
