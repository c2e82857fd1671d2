/*
 * Data for one auction sale row: its state, its listing record and the callbacks its buttons call
 * with the row.
 */
using UnityEngine;

public class NGUIAuctionSaleItemData {

	public enum ERegisterType
	{
		EMPTY,
		SALE,
		SALE_COMEPLTE,
		// The auction list's names: a listing still waiting for a buyer, and a sold one.
		WAIT = SALE,
		END = SALE_COMEPLTE,
	}

	public ERegisterType registerType;
	public stAdjutantAuction registerData;
	/// <summary>
	/// Returns a reference to the field itself, so assigning through it changes registerData.
	/// </summary>
	public ref stAdjutantAuction stageAdjutant { get { return ref registerData; } }
	public ERegisterType currentRegisterType { get { return registerType; } set { registerType = value; } }

	/// <summary>
	/// Each receives the clicked row.
	/// </summary>
	public OnClickSaleRegister	onClickSaleRegister;
	public OnClickSaleConfirm	onClickSaleConfirm;
	public OnClickSaleCancel	onClickSaleCancel;

	public delegate void OnClickSaleRegister(NGUIAuctionSaleItem item);
	public delegate void OnClickSaleConfirm(NGUIAuctionSaleItem item);
	public delegate void OnClickSaleCancel(NGUIAuctionSaleItem item);
}
