/*
 * Single-purchase request: serializes one product id with the single-purchase invoke-method name
 * as a JSON object.
 */
using UnityEngine;

public class NIAPParamSinglePurchase : NIAPParam
{
	protected string _iProductId;
	
	public NIAPParamSinglePurchase(string productId) 
		: base(NIAPConstant.InvokeMethod.SINGLE_PURCHASE)
	{
		_iProductId = productId;
	}
	
	public override string toString()
	{		
        SimpleJSON.JSONClass param = new SimpleJSON.JSONClass();
        param[NIAPConstant.Param.INVOKE_METHOD] = _iInvokeMethod;
        param[NIAPConstant.Param.PRODUCT_ID] = _iProductId;
        return param.ToString();
	}
}
