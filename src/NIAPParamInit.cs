/*
 * Init request carrying a public key, serialized with the init invoke-method name as a two-key
 * JSON object.
 */
using UnityEngine;

public class NIAPParamInit : NIAPParam
{
    protected string _iPublicKey;

    public NIAPParamInit(string publicKey)
        : base(NIAPConstant.InvokeMethod.INIT)
	{
        _iPublicKey = publicKey;
	}
	
	/// <summary>
	/// The key is written as given, including when it is null.
	/// </summary>
	public override string toString()
	{
        SimpleJSON.JSONClass param = new SimpleJSON.JSONClass();
        param[NIAPConstant.Param.INVOKE_METHOD] = _iInvokeMethod;
        param[NIAPConstant.Param.PUBLIC_KEY] = _iPublicKey;
        return param.ToString();
	}
}
