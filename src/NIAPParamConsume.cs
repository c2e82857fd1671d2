/*
 * Consume request: pairs a product id with its purchase data and serializes both, under the
 * consume invoke-method name, as one JSON object.
 */
using UnityEngine;

public class NIAPParamConsume : NIAPParam
{
	protected string _iProductId;
	protected string _iPurchaseData;
	
	public NIAPParamConsume(string productId, string purchaseData) 
		: base(NIAPConstant.InvokeMethod.CONSUME)
	{
		_iProductId = productId;
		_iPurchaseData = purchaseData;
	}
	
	/// <summary>
	/// Builds a fresh object rather than calling the base version, so the invoke-method key is
	/// written here again.
	/// </summary>
	public override string toString()
	{		
        SimpleJSON.JSONClass param = new SimpleJSON.JSONClass();
        param[NIAPConstant.Param.INVOKE_METHOD] = _iInvokeMethod;
        param[NIAPConstant.Param.PRODUCT_ID] = _iProductId;
        param[NIAPConstant.Param.PURCHASE_DATA] = _iPurchaseData;
        return param.ToString();
	}
}
