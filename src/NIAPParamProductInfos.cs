/*
 * Product-info request: serializes a list of product ids as a JSON array beside the product-infos
 * invoke-method name.
 */
using UnityEngine;
using System.Collections.Generic;

public class NIAPParamProductInfos : NIAPParam
{
	protected List<string> _iProductIds;

    public NIAPParamProductInfos(List<string> productIds)
        : base(NIAPConstant.InvokeMethod.PRODUCT_INFOS)
	{
        _iProductIds = productIds;
	}
	
	/// <summary>
	/// An empty list writes no array key at all, because nothing is ever assigned under it; a null
	/// list throws at Count.
	/// </summary>
	public override string toString()
	{		
        SimpleJSON.JSONClass param = new SimpleJSON.JSONClass();
        param[NIAPConstant.Param.INVOKE_METHOD] = _iInvokeMethod;
        for (int i = 0; i < _iProductIds.Count; i++)
        {
            // SimpleJSON creates the array on the first indexed assignment, and entries keep the
            // list order.
            param[NIAPConstant.Param.PRODUCT_ARRAY][i] = _iProductIds[i];
        }
        return param.ToString();
	}
}
