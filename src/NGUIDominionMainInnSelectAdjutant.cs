/*
 * Shows a dialog for choosing one adjutant for an inn action. SetInfo fills a NGUISelectAdjutant
 * list with eligible adjutants and stores the confirm and cancel callbacks. Clicking an adjutant
 * checks only that one and enables the confirm button. Confirming passes the adjutant to the
 * callback, after a warning if it is not yet bound.
 */
using UnityEngine;
using System.Collections;
using System;

public class NGUIDominionMainInnSelectAdjutant : MonoBehaviour
{
	public UILabel captionLabel;
	public UILabel tipLabel;
	public UIButton confirmButton;
	public UILabel confirmButtonLabel;
	public UIWidget selectAdjutantPlace;
	public GameObject selectAdjutantPrefab;

	protected NGUISelectAdjutant	selectAdjutant;
	protected System.Action<stAdjutant> callback; 
	protected System.Action cancelCallback;	
	protected stAdjutant selectedAdjutant;

	private bool	isRestMode;

	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);		
	}
	void Update()
	{
	
	}

	public void SetInfo(  string caption,  string tip, string buttonLabel , NGUISelectAdjutant.ESortType sType , bool restCheck , System.Action<stAdjutant> selectDele , System.Action cancelDele)
	{
		// The list is instantiated on the first call only and reused on later calls.
		if( selectAdjutant == null)
		{
			selectAdjutant = NGUITools.AddChild(selectAdjutantPlace.gameObject ,  selectAdjutantPrefab.gameObject ).GetComponent<NGUISelectAdjutant>();		
		}
   
//		모험을 이미 등록하였거나 리스팅을 이미 등록하였거나 출전중인 모험동료는 표시하지 않음.
//		온천여관에 출전중인 모함동료는 표시되지 않는다.
		ArrayList adjutantList = new ArrayList();
		for(int i = 0; i < DataManager.m_accountData.m_listAdjutant.Count; ++i) {
			stAdjutant adjutant = (stAdjutant)DataManager.m_accountData.m_listAdjutant[i];
			// Wounded adjutants and those DataManager.IsEquipedAdjutant reports as equipped are
			// also left out.
			if (adjutant.ouAIndex == 0 &&
		   		adjutant.ouRIndex == 0 &&
			    adjutant.ouDIndex == 0 &&
				!adjutant.IsWound() &&
				DataManager.IsEquipedAdjutant( adjutant.AdjutantID ) == false) {
				adjutantList.Add (adjutant);
			}
		}
		
		selectAdjutant.SetOnlyScollViewMode(true);
		selectAdjutant.m_eSortType = sType;
		selectAdjutant.SetSortMode( NGUISelectAdjutant.ESortMode.DOMINION );
		selectAdjutant.EnableSortButton(true);
		selectAdjutant.MakeList( adjutantList , true);
		selectAdjutant.SetScrollViewRect( 0f, 0f, 700f , 365f);
		selectAdjutant.SetHideEmpty( true);
		selectAdjutant.RegisterCallback( OnAdjutantItemClick, null);
		selectAdjutant.nguiWidget.uiPanel.depth = 46;
		selectAdjutant.SetScrollViewDepth( 47);
		selectAdjutant.isRestCheck = restCheck;

		callback = selectDele; 
		cancelCallback = cancelDele;
		captionLabel.text = caption;
		tipLabel.text = tip;

		confirmButtonLabel.text = buttonLabel;
		// Confirm stays disabled until a valid adjutant is clicked, because selectedAdjutant is
		// unset before then.
		confirmButton.isEnabled = false;
		isRestMode = restCheck;
		
	}



	void OnAdjutantItemClick(NGUISelectAdjutantItem item) 
	{
		string adjutantLocation = DataManager.TEXT("Inn");
		// When CheckAdjutantStateMessageBox returns false the click is ignored and the previous
		// choice is kept.
		if( NGUIGameUtils.CheckAdjutantStateMessageBox(item.GetAdjutant() , adjutantLocation , isRestMode)== false)
			return;
		
		// Clearing every check before toggling keeps only one adjutant checked.
		selectAdjutant.ClearCheckAll();
		item.ToggleCheck();
		
		selectedAdjutant = item.GetAdjutant();
		confirmButton.isEnabled = true;
		
	}
	
	public  void OnClickConfirm()
	{
		// An adjutant with neither bind flag set would become bound by this action, so the
		// callback runs only after a yes. An already bound adjutant goes straight to the callback.
		if(!(bool)selectedAdjutant.isBind && !(bool)selectedAdjutant.isBind2)
		{
			string title = captionLabel.text;
			string msg = string.Format(DataManager.TEXT("The Adjutant is binds when {0}. Do you want to continue?") ,confirmButtonLabel.text );
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_YESNO , false, null);
			info.registerEvent(new EventDelegate( delegate() {
				if( callback != null)
				{
					callback( selectedAdjutant);
				}
				return;			
			}), null ,null ,null );
		}
		else
		{
			if( callback != null)
			{
				callback( selectedAdjutant);
			}
		}
					
	}
	public void  OnClickCancel()
	{
		if( cancelCallback != null)
		{
			cancelCallback();
		}
	}

}
