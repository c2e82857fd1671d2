/*
 * Lets the player arrange five guild war troop slots, each led by one account character with
 * adjutants, pick one troop weapon, and save the result to the server. Start requests the saved
 * platoon; on success its callback fills troopList and chains a troop item request, whose callback
 * resolves the selected weapon type before InitHeroesList draws the hero list, slot widgets,
 * weapon list, weapon icon and potion count. SwapParticipationHeroes and
 * RefreshParticipationHeroes move, add or remove leaders in troopList, then shift filled slots
 * forward and redraw. OnClickSave turns troopList and the chosen weapon UID into a request; its
 * callback updates local adjutant flags, tells parent objects to reload and may close the screen.
 * The troop edit popup and weapon info popup are children of this object, and the back button
 * closes them innermost first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class NGUIGuildWarTroopsHeroSelect : MonoBehaviour 
{
    /// <summary>
    /// Serializable so the scene can wire these widgets; heroesSlotDragDropPlace and
    /// troopsNameLabelList are read by the same slot index as troopList.
    /// </summary>
    [Serializable]
    public class NGUIWidget 
    {
        public AdvenceListContent 			           scrollViewContentHero;
        public AdvenceListContent                      scrollViewContentWeapon;
        public NGUIHeroesSlotDragDropPlace[]		   heroesSlotDragDropPlace;
		public UILabel[]							   troopsNameLabelList;
        public GameObject                              TroopsSelectOBJ;
        public UITexture                               TroopsWeapon;
        public UITexture                               TroopsWeaponCategory;
        /// <summary>
        /// Instantiated as a child by onClickSlot each time a weapon entry is clicked; the instance
        /// is kept in weaponInfo.
        /// </summary>
        public GameObject                              TroopsWeaponInfoPrefeb;
		public UILabel 						potionCountLabel;
		public UITexture subMapTexture;
    }

    /// <summary>
    /// Weapon codes compared with WeaponItem.code, both to pick the selected weapon icon and to
    /// filter the weapon list by tab.
    /// </summary>
    private const string VALUE_BOW = "BOW";
    private const string VALUE_CAVALRY = "CAVALRY";
    private const string VALUE_SPEAR = "SPEAR";
    private const string VALUE_TOTAL = "TOTAL";
    private const int GUILD_WAR_KINGDOM_MAINTENANCE_TIME = 2;
    public NGUIWidget nguiWidget;
    protected UIToggle m_uiToggle;
    /// <summary>
    /// The one open troop edit popup, or null; OnClickSlot destroys any previous one before
    /// creating another.
    /// </summary>
    private NGUIGuildWarTroopsSelect m_objGuildWarTroopSelect;
    /// <summary>
    /// Kept as a field so the retry lambda in SetDominionAdjutantCallback resends exactly the
    /// payload that failed.
    /// </summary>
    private GuildWarUserInfo m_struserinfo;
    /// <summary>
    /// Set by RefreshTroop so that the save answer redraws without closing this screen; cleared
    /// after each successful save answer.
    /// </summary>
    private bool isSaveTroopCheck = false;
    /// <summary>
    /// Slot index taken from the clicked slot's name; ChangeTroopName and RefreshTroop write to
    /// this slot.
    /// </summary>
    public int iSelectTroopIdx;
    public List<string> strSelectedPlayer = new List<string>();
    /// <summary>
    /// Positional list of troop slots; the load paths build five entries, and each move in this
    /// class rewrites nIndex of the entries it moves.
    /// </summary>
    public List<troop> troopList = new List<troop>();
    /// <summary>
    /// Localised suffix for default names, so slot 3 without a name shows "3" followed by this
    /// text; loaded in Start before any name is built.
    /// </summary>
    private string strNotice = string.Empty;
    /// <summary>
    /// Item data of the last clicked weapon entry; WeaponEqipMent toggles it by reference against
    /// the list's items.
    /// </summary>
    public NGUICorpsWeaponItemData WeaponinfoData;
    public NGUIGuildWarWeaponInfo weaponInfo;
    public string StrSelectWeaponType = string.Empty;
    /// <summary>
    /// Empty means no weapon; OnClickSave sends "NONE" in that case and the platoon callback reads
    /// "NONE" back as empty.
    /// </summary>
    public string StrSelectWeaponUID = string.Empty;
    /// <summary>
    /// Set by Init; the value 2 makes OnClickSave and WeaponEqipMent show a notice and do nothing
    /// else.
    /// </summary>
    int nWarState = 0;

    /// <summary>
    /// Localises child labels, loads the map texture and starts on the hero tab by hiding the
    /// weapon category panel.
    /// </summary>
    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        LoadUIImage();
		nguiWidget.TroopsWeaponCategory.gameObject.SetActive(false);
    }

    /// <summary>
    /// Meant to be called right after creation so nWarState is set before the player can save or
    /// equip.
    /// </summary>
    public void Init(int nParam)
    {
        nWarState = nParam;
    }

    /// <summary>
    /// The notice text must be loaded before the request, because both callbacks use strNotice to
    /// build default troop names.
    /// </summary>
    void Start()
    {
        strNotice = DataManager.TEXT("CorpsName");
        RequestCorpsList();
		nguiWidget.TroopsWeapon.gameObject.SetActive(false);
    }

    /// <summary>
    /// The map texture widget is optional; without it nothing is loaded.
    /// </summary>
    void LoadUIImage() {
        if( nguiWidget.subMapTexture != null ) {
            nguiWidget.subMapTexture.mainTexture = MainController.dataMgr.LoadGuildWarImages("UI_GuildwarSub_MAP");
        }
    }

    //////// send field
    private void RequestCorpsList()
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_GetCorpsWarPlatoon(GetCorpsWarPlatoonCallback);
    }

    /// <summary>
    /// Builds troopList from the server's saved platoon; only the SUCCESS path chains the troop
    /// item request, the NO_PLATOON_INFO path draws directly.
    /// </summary>
    public void GetCorpsWarPlatoonCallback(WWWProxy http)
    {
        NGUIWaitScreen.End();

        // On a transport error a retry box is shown whose confirm re-sends the same request with
        // this same callback, so repeated failures come back here.
        if (http.error != null)
        {
            DataManager.DebugLog("<color=red>GetCorpsWarPlatoonCallback : Cannot Connect to Server</color>");
            RetryConnectMessageBox(new EventDelegate(() =>
            {
                MainController.dataMgr.SCV_GetCorpsWarPlatoon(GetCorpsWarPlatoonCallback);
            }));
            return;
        }

        if (!http.isDone)
            return;

        DataManager.DebugLog(string.Format("GetCorpsWarPlatoonCallback : {0}", http.text));
        var root = JSON.Parse(http.text);

        // int.Parse throws if "result" is missing or not numeric, so a malformed answer stops here
        // before troopList is touched.
        int intValue = int.Parse(root["result"]);
        DataManager.DebugLog("nValue : " + intValue);
        E_ERROR_TYPE errorNum = (E_ERROR_TYPE)intValue;

        if (errorNum == E_ERROR_TYPE.SUCCESS)
        {
            //load adjutant 
            if (root["Soldiers"] != null)
            {
                // Each Soldiers entry is one troop: an array whose element 0 is the leader and
                // whose later elements are adjutants.
                JSONArray parse = root["Soldiers"].AsArray;

                for (int idx = 0; idx < parse.Count; idx++)
                {
                    troop _member = new troop();
                    _member.nIndex = idx;
                    _member.units = new List<stGuildWarAdjutant>();

                    for (int _idx = 0; _idx < parse[idx].Count; _idx++)
                    {
                        JSONNode _objNode = parse[idx][_idx];
                        stGuildWarAdjutant _adjutant;
                        _adjutant = new stGuildWarAdjutant();


                        // Element 0 only supplies the troop's leader uid; its stats are not read.
                        if (_idx == 0)
                        {
                            // hero
                            _member.uid = _objNode["uid"];

                        }
                        else
                        {
                            var _strID = _objNode["uid"];
                            _adjutant.strUid = _strID;

                            stAdjutant _stAdj;
                            // An adjutant unknown to DataManager is skipped, so units may hold
                            // fewer entries than the server sent; HP, MaxHP, ATT and DEF keep
                            // their defaults when absent.
                            if (DataManager.GetAdjutant(_strID, out _stAdj))
                            {
                                if (_objNode["HP"] != null)
                                {
                                    _adjutant.nHP = _objNode["HP"].AsInt;
                                }
                                if (_objNode["MaxHP"] != null)
                                {
                                    _adjutant.nMaxHP = _objNode["MaxHP"].AsInt;
                                }
                                if (_objNode["ATT"] != null)
                                {
                                    _adjutant.nAtt = _objNode["ATT"].AsInt;
                                }
                                if (_objNode["DEF"] != null)
                                {
                                    _adjutant.nDef = _objNode["DEF"].AsInt;
                                }
                                _adjutant.bJob = _stAdj.nJob;
                                _member.units.Add(_adjutant);
                            }

                        }
                    }

                    troopList.Add(_member);
                }

                // Pads troopList to five slots: with 3 saved troops _dummy is 2 and empty slots
                // get nIndex 3 and 4; with 5 or more the loop does not run.
                int _dummy = 5 - parse.Count;

                for (int idx = 0; idx < _dummy; idx++)
                {
                    troop _member = new troop();
                    _member.nIndex = (5 - _dummy) + idx;
                    _member.uid = string.Empty;
                    _member.units = new List<stGuildWarAdjutant>();

                    troopList.Add(_member);
                }
            }

            // Names are applied by position; an empty name becomes the default, and slots past the
            // end of the array also get "(index+1)" plus strNotice.
            if (root["Names"] != null)
            {
                JSONArray nameparse = root["Names"].AsArray;
                if (nameparse != null)
                {
                    for (int idx = 0; idx < nameparse.Count; idx++)
                    {
                        string name = nameparse[idx];
                        if (string.IsNullOrEmpty(name))
                        {
                            troopList[idx].name = (idx + 1).ToString() + strNotice;
                        }
                        else
                        {
                            troopList[idx].name = name;
                        }
                    }

                    for (int idx = nameparse.Count; idx < 5; idx++)
                    {
                        troopList[idx].name = (idx + 1).ToString() +  strNotice;
                    }
                }
            }

            // "NONE" is the server's marker for no weapon, so StrSelectWeaponUID stays empty in
            // that case.
            if (root["weapon"] != null && root["weapon"] != "NONE")
            {
                StrSelectWeaponUID = root["weapon"];
            }

            // The weapon type is resolved only after the item list arrives, so drawing waits for
            // TroopItemListCallback.
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_ReqTroopItemList(TroopItemListCallback);
        }
        else if (errorNum == E_ERROR_TYPE.NO_PLATOON_INFO)
        {
            // No saved platoon: five empty slots with default names, drawn at once without
            // requesting troop items.
            for(int idx = 0; idx < 5; idx++)
            {
                troop _member = new troop();
                _member.nIndex = idx;
                _member.uid = string.Empty;
                _member.name = (idx + 1).ToString() + strNotice; ;
                _member.units = new List<stGuildWarAdjutant>();
                troopList.Add(_member);
            }
            InitHeroesList();
            
        }
        else
        {
            // Any other result code only shows the network error box; troopList stays as it was.
            NGUIMessageBox.CreateMessageBoxForNetworkError(errorNum);
        }
    }
    /// <summary>
    /// Loads troop items into MyGuildWarData, finds the weapon whose UID equals StrSelectWeaponUID
    /// and stores its code as StrSelectWeaponType, then draws the screen.
    /// </summary>
    public void TroopItemListCallback(WWWProxy http) {
        NGUIWaitScreen.End();
        if( http.error != null ) {
            DataManager.DebugLog( "<color=red>TroopItemListCallback : Cannot Connect to Server</color>");
            RetryConnectMessageBox( new EventDelegate( () => {
                MainController.dataMgr.SCV_ReqTroopItemList( TroopItemListCallback );
            } ) );
            return;
        }
        if( http.isDone ) {
            DataManager.DebugLog( string.Format( "TroopItemListCallback : {0}", http.text ) );
            var root = JSON.Parse( http.text );

            int intValue = int.Parse( root["result"] );
            DataManager.DebugLog( "nValue : " + intValue );
            E_ERROR_TYPE errorNum = ( E_ERROR_TYPE )intValue;

            if( errorNum == E_ERROR_TYPE.SUCCESS ) {
                // Throws if "troopItems" is missing, because AsArray on a missing node is used
                // directly.
                MyGuildWarData.ParseSCV_RefreshTroopItems( root["troopItems"].AsArray );

                // If no weapon UID matches, StrSelectWeaponType keeps its previous value, empty on
                // first load, and no icon is shown.
                foreach( stTroopsWeapon _struserinfo in MyGuildWarData.WeaponList.Values ) {
                    if(StrSelectWeaponUID.Equals( _struserinfo.UID )) {
						StrSelectWeaponType = _struserinfo.WeaponItem.code;
				    }
                }
                
                // Every result code draws the screen; only SUCCESS refreshes the item data first.
                InitHeroesList();
            }
            else if( errorNum == E_ERROR_TYPE.NO_TROOP_ITEM ) {
                InitHeroesList();
            }
            else {
               InitHeroesList();
            }
        }
    }

    /// <summary>
    /// Redraws everything from current state: hero list, slot widgets and labels, weapon list,
    /// weapon icon and potion total.
    /// </summary>
    void InitHeroesList()
    {
        List<object> Heroes = new List<object>();

        foreach( stCharacter _character in DataManager.AccountCharacterData__characters.arrChar ) {
            var data = new NGUIHeroesItemData( _character.uid );
			data.corpType = true;
            Heroes.Add( data );
        }

        // Every account character is listed, with corpType set on each item; RefreshItem
        // broadcasts later update these items after slot changes.
        nguiWidget.scrollViewContentHero.setData(Heroes, needRepos: false, onMakeComplete: true);
        // Once the hero list has been built its collider is turned off.
        nguiWidget.scrollViewContentHero.onFinishedMakeList = () =>
        {
            nguiWidget.scrollViewContentHero.collider.enabled = false;
        };

        RefreshHeroesDragDropPlace();
        RefreshWeapon();
        WeaponSelectICON();
        RefreshPotionCount();
    }

    /// <summary>
    /// 전략부대(5)에서 빈공간이 발생되었을때 채워준다.
    /// </summary>
    void FillSelectedCharacterSlot()
    {
        int iCharCount = 0;
        foreach( troop _struserinfo in troopList ) {
            if( !string.IsNullOrEmpty(_struserinfo.uid) )
                iCharCount++;
        }

        // Walks the five slots once, remembering the first empty one; each filled slot found later
        // moves into the remembered slot, gets that nIndex, and its vacated position becomes the
        // new remembered index. Example: leaders [A, -, B, -, C] become [A, B, C, -, -].
        int nEmptyIndex = -1;
        for( int i = 0; i < 5; i++) {
            if( nEmptyIndex >= 0 && !string.IsNullOrEmpty(troopList[i].uid)) {
                troopList[nEmptyIndex] = troopList[i];
                troopList[i] = new troop();
                troopList[nEmptyIndex].nIndex = nEmptyIndex;
                troopList[i].nIndex = i;
                nEmptyIndex = i;
            }

            if( nEmptyIndex < 0 && string.IsNullOrEmpty(troopList[i].uid)) {
                nEmptyIndex = i;
            }
        }
    }

    /// <summary>
    /// For each troop, looks up the account character with the same uid, copies its converted level
    /// and key into the troop, and gives the slot widget that character, or null for an empty slot.
    /// </summary>
    void RefreshHeroesDragDropPlace()
    {
        for (int i = 0; i < troopList.Count; i++)
        {
            stCharacter _struserinfo = null;
            for (int o = 0; o < DataManager.AccountCharacterData__characters.arrChar.Count; o++)
            {
                stCharacter t = (stCharacter)DataManager.AccountCharacterData__characters.arrChar[o];
                if (troopList[i].uid == t.uid)
                {
                    _struserinfo = t;
                    troopList[i].lv = DataManager.GetCorpsWarCharacterLevel((int)t.nLevel); //추가 전략부대 캐릭터 레벨(최초의 캐릭터 레벨 *0.9 - 추가레벨[30기준1.3]) -> 엔진에서 변환. 
                    troopList[i].leaderCharacter = t.strKey;
                    break;
                }
            }

            // Slot widgets beyond troopList are left as they are, and troops beyond the widget
            // count get no widget.
            if (i < nguiWidget.heroesSlotDragDropPlace.Length)
            {
                nguiWidget.heroesSlotDragDropPlace[i].SetInfo(_struserinfo, true);
                nguiWidget.heroesSlotDragDropPlace[i].CorpsType(); 
            }
        }

        // Indexes troopList by widget index, so troopList must have at least as many entries as
        // there are slot widgets.
        for (int index = 0; index < nguiWidget.heroesSlotDragDropPlace.Length; ++index )
        {
            nguiWidget.heroesSlotDragDropPlace[index].TroopWarStyle();
            // Empty slots and unnamed troops both show the default "(index+1)" plus strNotice
            // label.
            if (string.IsNullOrEmpty(troopList[index].uid))
            {
                nguiWidget.troopsNameLabelList[index].text = (index + 1).ToString() + strNotice;
            }
            else
            {
                if (string.IsNullOrEmpty(troopList[index].name))
                {
                    nguiWidget.troopsNameLabelList[index].text = (index + 1).ToString() + strNotice;
                }
                else
                {
                    nguiWidget.troopsNameLabelList[index].text = troopList[index].name;
                }
            }
        }
			
    }

    void Update()
    {

    }

    public void OnClickSlot(GameObject _go)
    {
        if ( _go == null )
            return;
 
     
        // The slot index is the last character of the clicked object's name, e.g. "Slot3" gives 3,
        // so only single-digit indices fit; a non-digit makes int.Parse throw.
        iSelectTroopIdx = int.Parse(_go.name.Substring(_go.name.Length - 1));
        // Clicking an empty slot opens nothing.
        if (troopList[iSelectTroopIdx].uid.Length < 1)
            return;

        if (m_objGuildWarTroopSelect != null ) {
            GameObject.DestroyImmediate( m_objGuildWarTroopSelect.gameObject );
            m_objGuildWarTroopSelect = null;
        }

        // Collects the adjutant UIDs used by every other troop and passes them to the popup
        // together with the selected troop.
        List<string> Movejob = new List<string>();
        for( int i = 0; i < troopList.Count; ++i ) {
            for( int o = 0; o < troopList[i].units.Count; ++o ) {
                if( i != iSelectTroopIdx ) {
                    Movejob.Add( troopList[i].units[o].adjutantUID );
                }
            }
        }

        // The popup is a child of this object, so OnClickBackButton and this method can destroy
        // it.
        m_objGuildWarTroopSelect = NGUITools.AddChild( gameObject, nguiWidget.TroopsSelectOBJ ).GetComponent<NGUIGuildWarTroopsSelect>();
        m_objGuildWarTroopSelect.Init( nWarState );
		m_objGuildWarTroopSelect.SetTeamInfo(troopList[iSelectTroopIdx], Movejob);
    }

    /// <summary>
    /// Closes one layer per press: the weapon info popup first, then the troop edit popup, and only
    /// when neither is open the whole screen.
    /// </summary>
    public void OnClickBackButton(GameObject _go = null)
    {
        if( weaponInfo != null ) {
            GameObject.DestroyImmediate( weaponInfo.gameObject );
            weaponInfo = null;
        }else {
            if( m_objGuildWarTroopSelect != null ) {
                GameObject.DestroyImmediate( m_objGuildWarTroopSelect.gameObject );
                m_objGuildWarTroopSelect = null;
            }else {
                GameObject.DestroyImmediate( gameObject );
            }
        }
    }

    /// <summary>
    /// parms[0] is the source slot and parms[1] the target slot; a negative target removes the
    /// source troop instead of swapping.
    /// </summary>
    void SwapParticipationHeroes(List<object> parms)
    {
        int nInterChangeGroupNum = (int)parms[0];
        int nChangeGroupNum = (int)parms[1];

        int nMeGroupID = 0;
        int nTargetGroupID = 0;

        // Dropping a slot on itself changes nothing.
        if( nInterChangeGroupNum == nChangeGroupNum ) {
            return;
        }

        if( nChangeGroupNum >= 0) {
            // With one account character nothing can swap, and with two characters the target slot
            // 2 is refused.
            if( DataManager.AccountCharacterData__characters.arrChar.Count == 1 ) {
                return;
            }
            if(DataManager.AccountCharacterData__characters.arrChar.Count == 2 && nChangeGroupNum == 2) {
                return;
            }
            // Only two filled slots swap; moving onto an empty slot is ignored here.
            if(string.IsNullOrEmpty(troopList[nInterChangeGroupNum].uid) || string.IsNullOrEmpty(troopList[nChangeGroupNum].uid)) {
                return;
            }

            // Each position keeps its own nIndex: the two troops trade places and take the nIndex
            // values the positions had before.
            nMeGroupID = troopList[nInterChangeGroupNum].nIndex;
            nTargetGroupID = troopList[nChangeGroupNum].nIndex;
			troop tempSlot = troopList[nInterChangeGroupNum];
			troopList[nInterChangeGroupNum] = troopList[nChangeGroupNum];
			troopList[nChangeGroupNum] = tempSlot;
            troopList[nInterChangeGroupNum].nIndex = nMeGroupID;
            troopList[nChangeGroupNum].nIndex = nTargetGroupID;
        }
        else
        {
            //empty
            int nCount = 0;

            foreach(troop _member in troopList)
            {
                if( !string.IsNullOrEmpty(_member.uid) )
                    nCount++;
            }

            // The last remaining leader cannot be removed; a notice is shown instead.
            if( nCount == 1) {
                string titleText = DataManager.TEXT("Notice_title");
				string okText = DataManager.TEXT ("CorpsSettingNotice");
				NGUIMessageBox.CreateMessageBox (titleText, okText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                return;
            }

            // Removing replaces the slot with a fresh troop, dropping its leader, name and units.
            troopList[nInterChangeGroupNum] = new troop();
            troopList[nInterChangeGroupNum].nIndex = nInterChangeGroupNum;
        }

        // Shifts filled slots forward, redraws slot widgets and labels, and lets hero list items
        // refresh their state.
        FillSelectedCharacterSlot();
        RefreshHeroesDragDropPlace();
        nguiWidget.scrollViewContentHero.BroadcastMessage("RefreshItem");
        
    }
    /// <summary>
    /// parms[0] is the target slot and parms[1] a hero uid; a hero already in a troop swaps places,
    /// otherwise the hero becomes leader of a new troop at the target.
    /// </summary>
    void RefreshParticipationHeroes(List<object> parms)
    {
        int nTargetGroupNum = (int)parms[0];
        // Despite its name this holds the hero's uid, compared against troop uids below.
        string nIndex = (string)parms[1];


        int nMyIndex = -1;


        for( int i = 0; i < troopList.Count; i++ ) {
            if (troopList[i].uid == nIndex)
            {
                nMyIndex = i;
                break;
            }
        }

        // The hero is already in the target slot, so nothing changes.
        if(nMyIndex == nTargetGroupNum) {
            return;
        }

        // A hero already leading a troop moves only onto another filled slot; an empty target
        // leaves both slots as they were.
        if(nMyIndex >= 0 ) {
            if(string.IsNullOrEmpty(troopList[nMyIndex].uid) || string.IsNullOrEmpty(troopList[nTargetGroupNum].uid)) {
                return;
            }
            troop tempSlot = troopList[nMyIndex];
            troopList[nMyIndex] = troopList[nTargetGroupNum];
            troopList[nTargetGroupNum] = tempSlot;

            troopList[nTargetGroupNum].nIndex = nTargetGroupNum;
            troopList[nMyIndex].nIndex = nMyIndex;
        }else {

            // A new hero replaces whatever troop was at the target, with no units and an empty
            // name so the default label is shown.
            troop NewmemberSlots = new troop();
            NewmemberSlots.units = new List<stGuildWarAdjutant>();
            NewmemberSlots.nIndex = nTargetGroupNum;
            NewmemberSlots.uid = nIndex;
            NewmemberSlots.name = string.Empty;

            troopList[nTargetGroupNum] = NewmemberSlots;
        }

        // Same follow-up as a swap: shift filled slots forward and redraw.
        FillSelectedCharacterSlot();
        RefreshHeroesDragDropPlace();
        nguiWidget.scrollViewContentHero.BroadcastMessage("RefreshItem");
    }

    /// <summary>
    /// Renames the slot chosen by the last OnClickSlot; the name reaches the server only on the
    /// next save.
    /// </summary>
    public void ChangeTroopName(string strName)
    {
        troopList[iSelectTroopIdx].name = strName;
    }

    public void ReFresh()
    {
        RefreshHeroesDragDropPlace();
    }

    /// <summary>
    /// The tooltip follows the visible tab: the weapon category panel is active only on the weapon
    /// tab.
    /// </summary>
    public void OnClickHelpBtn()
    {
        var prefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
        var popup = NGUITools.AddChild(gameObject, prefab).GetComponent<NGUITextPopup>();
        if( !nguiWidget.TroopsWeaponCategory.gameObject.activeSelf) {
            popup.SetText( DataManager.TEXT( "TroopsHero tooltip" ) );
        } else {
            popup.SetText(DataManager.TEXT("TroopsArms tooltip"));
        }
    }
    //전략부대 방어 인원 저장.
    public void OnClickSave()
    {
        // State 2 blocks saving with a notice; no request is sent.
        if (nWarState == 2)
        {
            string titleText = DataManager.TEXT("Notice_title");
            string okText = DataManager.TEXT("Can not enter troops button. Today is not application date.");
            NGUIMessageBox.CreateMessageBox(titleText, okText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
            return;
        }

        // The payload is stored in a field so the retry in SetDominionAdjutantCallback can send it
        // again.
        m_struserinfo = new GuildWarUserInfo();

        m_struserinfo.guildUID = DataManager.AccountData__myInfo.guildUID;

        m_struserinfo.nCampaignID = DataManager.AccountData__myInfo.campaignID;

        m_struserinfo.WeaponUID = StrSelectWeaponUID;

        // Keyed by each troop's nIndex, so two troops with the same nIndex would make
        // Dictionary.Add throw.
        m_struserinfo.troops = new Dictionary<int, GuildWarTroopsInfo>();

        GuildWarTroopsInfo troopsinfo;
        troopsinfo = new GuildWarTroopsInfo();

        for( int i = 0; i < troopList.Count; ++i ) {
            troopsinfo = new GuildWarTroopsInfo();     // each troop its own: the request reads them all after the loop
            troopsinfo.nTeamIndex = troopList[i].nIndex;

            // A filled troop sends its leader's data, a name (default if empty) and one adjutant
            // entry per unit.
            if( !string.IsNullOrEmpty( troopList[i].uid ) ) {
                troopsinfo.cmdInfo = DataManager.GetSelectedChar( troopList[i].uid );
                // Sized to units.Count; units not found by GetAdjutant keep default entries in
                // this array.
                troopsinfo.lstSubCharUid = new stGuildWarAdjutant[troopList[i].units.Count];
                if( string.IsNullOrEmpty( troopList[i].name ) )
                    troopsinfo.teanName = ( i + 1 ).ToString() + strNotice;
                else
                    troopsinfo.teanName = troopList[i].name;

                for( int o = 0; o < troopList[i].units.Count; ++o ) {
                    stAdjutant Adjutant;
                    // Attack, defence and HP are recomputed from current equipment with
                    // GetAddEquipStat, overriding the stats read at load time.
                    if( DataManager.GetAdjutant( troopList[i].units[o].adjutantUID, out Adjutant ) ) {
                        int nAttakpoint;
                        int nDefpoint;
                        int nhealthPoint;
                        NGUISelectAdjutant.GetAddEquipStat( Adjutant , out nAttakpoint , out nDefpoint , out nhealthPoint , true );
                        stGuildWarAdjutant tempUnit = troopList[i].units[o];
                        tempUnit.nAtt = nAttakpoint;
                        tempUnit.nDef = nDefpoint;
                        tempUnit.nHP = nhealthPoint;
                        troopsinfo.lstSubCharUid[o] = tempUnit;
                    }
                }
                m_struserinfo.troops.Add( troopList[i].nIndex, troopsinfo );
            } else {
                // An empty slot still gets an entry under its nIndex, holding a blank
                // GuildWarTroopsInfo.
                troopsinfo = new GuildWarTroopsInfo();
                m_struserinfo.troops.Add( troopList[i].nIndex, troopsinfo );
            }
        }

        // The server reads "NONE" as no weapon, the same marker the platoon callback turns back
        // into empty.
        if (string.IsNullOrEmpty(m_struserinfo.WeaponUID))
        {
            m_struserinfo.WeaponUID = "NONE";
        }

        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_SetCorpsWarPlatoon(m_struserinfo, SetDominionAdjutantCallback);
    }

    /// <summary>
    /// Handles the save answer: a transport error offers a retry with the stored payload; SUCCESS
    /// applies adjutant changes, asks parents to reload members and closes unless the save came
    /// from RefreshTroop.
    /// </summary>
    public void SetDominionAdjutantCallback(WWWProxy http)
    {
        NGUIWaitScreen.End();
        if (http.error != null)
        {
            DataManager.DebugLog("<color=red>SetDominionAdjutantCallback : Cannot Connect to Server</color>");

            RetryConnectMessageBox(new EventDelegate(() =>
            {
                MainController.dataMgr.SCV_SetCorpsWarPlatoon(m_struserinfo, SetDominionAdjutantCallback);
            }));
            return;
        }


        // If the request is not done nothing happens, although the wait screen has already ended.
        if (http.isDone)
        {
            DataManager.DebugLog(string.Format("SetDominionAdjutantCallback : {0}", http.text));
            var root = JSON.Parse(http.text);

            int intValue = int.Parse(root["result"]);
            DataManager.DebugLog("nValue : " + intValue);
            E_ERROR_TYPE errorNum = (E_ERROR_TYPE)intValue;

            if (errorNum == E_ERROR_TYPE.SUCCESS)
            {

                // Adjutants in "remove" lose the dominion flag; those in "add" gain it and are
                // marked equipped; UIDs unknown locally are skipped.
                JSONNode dataNode = root["updateAdjutant"];
                string strUID = System.String.Empty;
                stAdjutant _stAdj;


                if (dataNode["remove"] != null)
                {
                    JSONArray removelist = dataNode["remove"].AsArray;

                    for (int idx = 0; idx < removelist.Count; idx++)
                    {
                        strUID = removelist[idx];
                        if (DataManager.GetAdjutant(strUID, out _stAdj))
                        {
                            _stAdj.bDominionAdjutant = false;
                            DataManager.SetAdjutant(strUID, _stAdj);
                        }
                    }
                }

                if (dataNode["add"] != null)
                {
                    JSONArray addlist = dataNode["add"].AsArray;

                    for (int idx = 0; idx < addlist.Count; idx++)
                    {
                        strUID = addlist[idx];
                        if (DataManager.GetAdjutant(strUID, out _stAdj))
                        {
                            _stAdj.bDominionAdjutant = true;
                            _stAdj.bEquip = true;
                            DataManager.SetAdjutant(strUID, _stAdj);
                        }
                    }
                }

                // Lets any parent that handles LoadGuildWarMember reload its member data after the
                // change.
                SendMessageUpwards("LoadGuildWarMember");

                // A normal save closes the innermost open layer through OnClickBackButton; a save
                // from RefreshTroop keeps the screen open.
                if( !isSaveTroopCheck ) {
                    OnClickBackButton(null);
                }
                isSaveTroopCheck = false;
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorNum);
            }
        }
    }

    /// <summary>
    /// Called with an edited troop: sets the flag, starts a save, then stores the troop in the
    /// selected slot and redraws.
    /// </summary>
    public void RefreshTroop(troop memberSlot)
    {
        isSaveTroopCheck = true;
        // OnClickSave builds its payload from troopList at this moment, before memberSlot is
        // stored below.
        OnClickSave();
        troopList[iSelectTroopIdx] = memberSlot;
        InitHeroesList();
    }

    /// <summary>
    /// Lists every troop weapon, marking in use only the one whose UID equals StrSelectWeaponUID;
    /// nothing is drawn when WeaponList is null.
    /// </summary>
    public void RefreshWeapon()
    {
		if(MyGuildWarData.WeaponList == null)
		{
			return;
		}

		var scrollItemList = new List<object>();
		NGUICorpsWeaponItemData weaponItemData;
		foreach(stTroopsWeapon weapon in MyGuildWarData.WeaponList.Values )
		{
			weaponItemData = new NGUICorpsWeaponItemData();
			weaponItemData.weapon = weapon;
			// Each entry calls back into onClickSlot, which opens the weapon info popup.
			weaponItemData.bUse = StrSelectWeaponUID.Equals(weapon.UID);
			weaponItemData.onClickSlot = onClickSlot;
			scrollItemList.Add (weaponItemData);		
		}
		nguiWidget.scrollViewContentWeapon.setData( scrollItemList, false, true );
    }
	  
	/// <summary>
	/// Remembers the clicked entry's data for WeaponEqipMent and opens the info popup as a child,
	/// kept in weaponInfo for the back button.
	/// </summary>
	public void onClickSlot(NGUICorpsWeaponItem weaponItem)
	{
        WeaponinfoData = weaponItem._Info;
        weaponInfo = NGUITools.AddChild(gameObject, nguiWidget.TroopsWeaponInfoPrefeb.gameObject).GetComponent<NGUIGuildWarWeaponInfo>();
        weaponInfo.SetInfo(weaponItem._Info.weapon, weaponItem._Info.bUse);
	}

	/// <summary>
	/// Toggles the weapon from the last clicked entry: equipping it unequips every other listed
	/// item, pressing it again unequips it, and the selection fields follow.
	/// </summary>
	public void WeaponEqipMent()
	{
        if (nWarState == 2)
        {
            string titleText = DataManager.TEXT("Notice_title");
            string okText = DataManager.TEXT("Can not enter troops button. Today is not application date.");
            NGUIMessageBox.CreateMessageBox(titleText, okText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
            return;
        }

		var EQWeapon = nguiWidget.scrollViewContentWeapon.GetDataList();
		bool bUse = WeaponinfoData.bUse;
        
        // Compared by reference, so only the exact item data clicked is flipped; all others are
        // cleared, leaving at most one marked in the shown list.
        foreach(NGUICorpsWeaponItemData item in EQWeapon)
        {
            if( WeaponinfoData == item ) {
                WeaponinfoData.bUse = !bUse;
                item.bUse = !bUse;
            }else {
                item.bUse = false;
            }
        }

        // Example: if the clicked weapon was in use, bUse is now false and both selection fields
        // are cleared, hiding the icon.
        if (WeaponinfoData.bUse)
        {
            StrSelectWeaponUID = WeaponinfoData.weapon.UID;
            StrSelectWeaponType = WeaponinfoData.weapon.WeaponItem.code;
        }
        else
        {
            StrSelectWeaponType = string.Empty;
            StrSelectWeaponUID = string.Empty;
        }
        
        nguiWidget.scrollViewContentWeapon.Refresh();
        // The info popup closes once the choice is applied; the change reaches the server only on
        // the next save.
        GameObject.DestroyImmediate( weaponInfo.gameObject );
        WeaponSelectICON();
	}

    /// <summary>
    /// Only the object named "TabWeapon" shows the weapon category panel; any other tab hides it.
    /// </summary>
    public void OnClickTab(GameObject go)
    {
        if( go.name == "TabWeapon") {
            nguiWidget.TroopsWeaponCategory.gameObject.SetActive(true);
        }else {
            nguiWidget.TroopsWeaponCategory.gameObject.SetActive(false);
        }
    }
     
	/// <summary>
	/// Rebuilds the weapon list filtered by the tab's code; "TotalTab" shows every weapon, and
	/// in-use marks are taken again from StrSelectWeaponUID.
	/// </summary>
	public void OnClickWeaponSort(GameObject go)
	{
		string weaponCode = string.Empty;
        switch( go.name )
        {
            case "SpearTab": weaponCode = VALUE_SPEAR; break;
            case "BowTab": weaponCode = VALUE_BOW; break;
            case "CavalryTab": weaponCode = VALUE_CAVALRY; break;
            case "TotalTab": weaponCode = VALUE_TOTAL; break;
            // An unknown tab name gives an empty code, which only a weapon with an empty code
            // would match.
            default: weaponCode = string.Empty; break;
        }
		
		var sortedItemList = new List<object>();
		foreach( stTroopsWeapon weapon in MyGuildWarData.WeaponList.Values )
		{
			if(weaponCode == weapon.WeaponItem.code || weaponCode == VALUE_TOTAL)
				{
					NGUICorpsWeaponItemData weaponItemData;
			
					weaponItemData = new NGUICorpsWeaponItemData();
					weaponItemData.weapon = weapon;
					weaponItemData.bUse = weapon.UID.Equals(StrSelectWeaponUID);
					weaponItemData.onClickSlot = onClickSlot;
					sortedItemList.Add (weaponItemData);
				} // if end									
		} // end for
		
		nguiWidget.scrollViewContentWeapon.setData(sortedItemList, false, true);

	}

    /// <summary>
    /// Shows the icon for the selected weapon type, or hides the icon when no type is selected.
    /// </summary>
    void WeaponSelectICON()
    {   
        if(string.IsNullOrEmpty(StrSelectWeaponType))
        {
            NGUITools.SetActive(nguiWidget.TroopsWeapon.gameObject, false);
        }
        else
        {
            string Path = "Images/UI/CharCard/";
            switch (StrSelectWeaponType)
            {
                case VALUE_BOW:
                    Path += "UI_CL_ARCHER_Icon";
                    break;
                case VALUE_CAVALRY:
                    Path += "UI_HORSE_Icon";
                    break;
                case VALUE_SPEAR:
                    Path += "UI_CL_AXE_Icon";
                    break;
                // A type other than the three known codes leaves Path at the folder alone, and the
                // icon is still shown with whatever that loads.
                default:
                    break;
            }

            NGUITools.SetActive(nguiWidget.TroopsWeapon.gameObject, true);
            nguiWidget.TroopsWeapon.mainTexture = Resources.Load<Texture2D>(Path);
        }
    }

    /// <summary>
    /// Shows the sum of nCount across all potions in MyGuildWarData; the label is optional and
    /// nothing is shown when PotionList is null.
    /// </summary>
    void RefreshPotionCount()
    {
        if (MyGuildWarData.PotionList == null)
        {
            return;
        }

        int allpotioncount = 0;

        var scrollItemList = new List<object>();
        foreach (stTroopsPotion potion in MyGuildWarData.PotionList.Values)
        {
            allpotioncount += potion.nCount;
        }

        if( nguiWidget.potionCountLabel != null ) {
            nguiWidget.potionCountLabel.text = allpotioncount.ToString();
        }
    }

    /// <summary>
    /// Shared retry prompt for all three request callbacks, each passing a lambda that re-sends its
    /// own request with the same callback.
    /// </summary>
    public static void RetryConnectMessageBox( EventDelegate retryFunc ) {
        string message_title = DataManager.TEXT( "Error" );
        string message_contents = DataManager.TEXT( "Disconnect server. retry connect." );
        var msgBox = NGUIMessageBox.CreateMessageBox( message_title, message_contents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false );
        // Without a close button the box can only end through its registered event, so the player
        // cannot dismiss it without retrying.
        msgBox.EnableCloseButton( false );
        // 60*1000 is 60000 milliseconds, i.e. one minute.
        msgBox.waitTimeByMilliseconds = 60*1000;
        msgBox.registerEvent( null , null , retryFunc , null );
    }
}
