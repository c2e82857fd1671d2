/*
 * Payment request for one product: serializes the product id, an integer request code and a
 * developer payload, with the payment invoke-method name, into a single JSON object.
 */
using UnityEngine;

public class NIAPParamPayment : NIAPParam
{
	protected string _iProductId;
	protected int _iRequestCode;
	protected string _iDeveloperPayload;

    public NIAPParamPayment(string productId, int requestCode, string developerPayload)
        : base(NIAPConstant.InvokeMethod.PAYMENT)
	{
        _iProductId = productId;
        _iRequestCode = requestCode;
        _iDeveloperPayload = developerPayload;
	}
	
	public override string toString()
	{		
        SimpleJSON.JSONClass param = new SimpleJSON.JSONClass();
        param[NIAPConstant.Param.INVOKE_METHOD] = _iInvokeMethod;
        param[NIAPConstant.Param.PRODUCT_ID] = _iProductId;
        // The code is stored as its decimal text, so 1001 becomes "1001" in the JSON, not a
        // number.
        param[NIAPConstant.Param.REQUEST_CODE] = _iRequestCode.ToString();
        param[NIAPConstant.Param.DEVELOPER_PAYLOAD] = _iDeveloperPayload;
        return param.ToString();
	}
}
