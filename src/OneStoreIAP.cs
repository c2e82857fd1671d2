/*
 * Wraps an Android Java singleton for store billing. Init gets the Java instance once and hands it
 * this object's name and two flags. PaymentRequest and CommandRequest forward to Java, always
 * sending the id stored by Init first, and return -1 while no Java object is held. The Java side's
 * results come in through the public string handlers OnPurchaseComplete and OnCommandComplete,
 * which pass the raw JSON to the static events. Term releases the Java object so that Init can run
 * again.
 */
using System;
using UnityEngine;

public class OneStoreIAP : Singleton<OneStoreIAP>
{    
    #region 메시지 처리 결과 상수
    /// <summary>
    /// Fully qualified Java class name; its static "instance" method supplies the object kept in
    /// _javaObj.
    /// </summary>
    private const string ONESTORE_IAP = "com.t3.mobile3.util.onestore.OneStoreIAP";

    public const int RESULT_ONESTORE_PAY_COMPLETE        = 100;
    public const int RESULT_ONESTORE_PAY_CANCELED        = 110;
    public const int RESULT_ONESTORE_PAY_FAILED          = 120;

    public const int RESULT_API_SUCCESS         = 500;
    public const int RESULT_API_FAILED          = 501;     
    public const int RESULT_API_BILLING_BIND_FAILED   = 502;
    public const int RESULT_API_BILLING_UNBIND_FAILED = 503;
    public const int RESULT_API_BILLING_UNSUPPORTED   = 504;
    public const int RESULT_API_CLIENT_INVALID        = 550;

    public const int RESULT_USER_CANCELED       = 520;
    public const int RESULT_USER_NOT_LOGGED_IN  = 521;
    public const int RESULT_INVALID_PARAMETER   = 522;
    public const int RESULT_SECURITY_ERROR      = 523;
    public const int RESULT_NEED_UPDATE         = 524;
    public const int RESULT_NEED_LOGIN          = 525;
    public const int RESULT_PARAM_ERROR         = 526;
    public const int RESULT_SERVICE_UNAVAILABLE = 527;
    public const int RESULT_APP_NOT_INSTALLED   = 555;

    public const int RESULT_ONESTORE_PAY_ERROR                  = 600;
    public const int RESULT_ONESTORE_PAY_INVALID_ARGUMENT       = 601;
    public const int RESULT_ONESTORE_PAY_IAP_NOT_INITIALIZED    = 602;
    public const int RESULT_ONESTORE_PAY_NEED_UPDATE            = 603;
    public const int RESULT_ONESTORE_PAY_ITEMLIST_NOT_SETUP     = 604;
    public const int RESULT_ONESTORE_PAY_NEED_INTERNET_SETTING    = 650;
    #endregion 메시지 처리 결과 상수

    /////////////////////////////////////////////////////////////////////////////////////////////////
    // Fields
    /////////////////////////////////////////////////////////////////////////////////////////////////
    private AndroidJavaObject _javaObj;
    /// <summary>
    /// Holds the appId given to Init, not an item id; every request sends it as the first argument.
    /// </summary>
    private string m_ItemId;

    /// <summary>
    /// Static, so handlers stay subscribed regardless of which instance gets the message; each gets
    /// the JSON string unchanged.
    /// </summary>
    public static event Action<string> purchaseCallback;
    public static event Action<string> commandCallback;
    public static string purchaseMsg = string.Empty;

    /////////////////////////////////////////////////////////////////////////////////////////////////
    // Methods
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public void Init(string appId, bool isDebug, bool levelupLog)
    {
        // Once a Java object is held, later Init calls do nothing, even with a different appId,
        // until Term clears it.
        if (_javaObj != null)
            return;

        m_ItemId = appId;

        Debug.Log("OneStoreIAP Init: " + appId);

        // The using block disposes only the class reference; the instance it returned is kept in
        // _javaObj.
        using (var jClass = new AndroidJavaClass(ONESTORE_IAP))
        {
            _javaObj = jClass.CallStatic<AndroidJavaObject>("instance");   
        }

        if (_javaObj != null)
        {
            // base.name is this object's name, handed to the Java Init call as its first argument.
            _javaObj.Call("Init", new object[] { base.name, isDebug, levelupLog });
        }
        else
        {
            Debug.Log("!!!!!!!!!!!!! [Init] OneStoreIAP is NULL !!!!!!!!!!!!!!!");
        }        
    }

    // 중지 처리
	public void Term()
	{
        if (_javaObj != null)
        {
            // Term is called on the Java side while the reference is still valid, then the
            // reference is disposed and cleared so the null checks and Init treat the wrapper as
            // uninitialized.
            _javaObj.Call("Term");            
            _javaObj.Dispose();            
            _javaObj = null;
        }
	}

    // 결제 호출
    public int PaymentRequest(string itemName, string dev_payload = "", string seleriId = "", string extras = "")
    {
        // -1 means no call was made; otherwise the Java method's int result is returned as is.
        int reslut = -1;       

        if (_javaObj == null)
        {
            Debug.Log("!!!!!!!!!!!!! [PaymentRequest] OneStoreIAP is NULL !!!!!!!!!!!!!!!");
            return reslut;
        }

        reslut = _javaObj.Call<int>("PaymentRequest", new object[] { m_ItemId, itemName, dev_payload, seleriId, extras });        

        return reslut;
    }

    // 커맨드 호출
    public int CommandRequest(string method, string apiVersion = "request_purchase_history", int requestCodeOffset = 0)
    {
        int reslut = -1;

        if (_javaObj == null)
        {
            Debug.Log("!!!!!!!!!!!!! [PaymentRequest] OneStoreIAP is NULL !!!!!!!!!!!!!!!");
            return reslut;
        }

        // Forwards the stored id, the method name, apiVersion and requestCodeOffset in that order
        // to the Java CommandRequest.
        reslut = _javaObj.Call<int>("CommandRequest", new object[] { m_ItemId, method, apiVersion, requestCodeOffset }); 

        return reslut;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////
    // Messages
    ///////////////////////////////////////////////////////////////////////////////////////////////
    #region 결제 완료 메시지 처리
    // 결제 완료
    // json: 결제 데이터
    public void OnPurchaseComplete(string json)
    {
        // With no subscribers, the completed-purchase JSON is dropped without error.
        if (purchaseCallback != null)
            purchaseCallback(json);
    }
    #endregion 결제 완료 메시지 처리

    #region 커맨드 완료 메시지 처리 
    // 커맨드 완료
    public void OnCommandComplete(string json)
    {                
        if (commandCallback != null)
        {
            commandCallback(json);
        }
    }
    #endregion 커맨드 완료 메시지 처리
}
