/*
 * Base request for the native purchase bridge: stores an invoke-method name and serializes it as a
 * one-key JSON object that subclasses rebuild with their own fields.
 */
using UnityEngine;

public class NIAPParam : MonoBehaviour
{

    protected string _iInvokeMethod;

    public NIAPParam(string invokeMethod)
    {
        _iInvokeMethod = invokeMethod;
    }
	
    public string getInvokeMethod()
    {
        return _iInvokeMethod;
    }

    /// <summary>
    /// Subclasses replace this method rather than extend its output.
    /// </summary>
    public virtual string toString()
    {
        SimpleJSON.JSONClass param = new SimpleJSON.JSONClass();
        param[NIAPConstant.Param.INVOKE_METHOD] = _iInvokeMethod;
        return param.ToString();
    }
}
