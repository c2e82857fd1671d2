/*
 * Fills a scrolling list with one cell per promotion table entry, highlighting the cell whose m_Id
 * equals the account level. It then scrolls toward that cell, or to the bottom of the list when
 * the level is near the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIPromotionListPopup : TKPopup {

	public GameObject		cellObject;
	public UIScrollView		mainScrollView;
	public UIGrid			mainGrid;
	
	// Use this for initialization
	protected override void Start () {
		int lv = DataManager.AccountData.Lv;

		foreach (KeyValuePair<int, stPromotionData> data in DataManager.PromotionDataTable) {
			Debug.Log("idx : " + data.Value.m_Id + 
				" name : " + data.Value.m_Type + 
				" need : " + data.Value.m_Level + 
				" gold : " + data.Value.reward_gold + 
				" ruby : " + data.Value.reward_ruby);

			GameObject emptyObject = NGUITools.AddChild(mainGrid.gameObject, cellObject);
			emptyObject.GetComponent<NGUIpromotionlistItem>().SetInfo(data.Value, (lv == data.Value.m_Id && true));
		}
		
		float itemSize = mainGrid.cellHeight;
		float centerSize = mainScrollView.panel.GetViewSize().y / 2;
		// The number of cells that fit in half the view: a 400-high view with 50-high cells gives
		// 8.
		float maxIndex = centerSize / itemSize;
		
		if(lv > maxIndex && lv < DataManager.PromotionDataTable.Count - 1 - maxIndex) {
			float move = (lv - maxIndex) * itemSize;
			mainScrollView.MoveRelative(new Vector3(0f, move, 0));
		}
		else if(lv >= DataManager.PromotionDataTable.Count - 1 - maxIndex) {
			float move = DataManager.PromotionDataTable.Count * itemSize;
			mainScrollView.MoveRelative(new Vector3(0f, move - mainScrollView.panel.GetViewSize().y, 0));
		}
	}
}
