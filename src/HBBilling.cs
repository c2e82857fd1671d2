/*
 * Sends form-encoded POST requests to a billing web service to fetch the product list, set up an
 * order, charge a product and read the balance. The constructor stores the developer key and
 * client id, and each public method puts them into a key=value body sent to a path appended to the
 * base url. All network work goes through the static GetWebRequest helper, which reports success
 * as a bool and the reply or error text through an out string. SetOrderNo and ChargeProduct split
 * the reply on '|', read the first token as a status code where "0" means success, and return -1
 * when the request itself failed.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;
using UnityEngine;
using System.Security.Cryptography.X509Certificates;

public class HBBilling
{
    #region developer code
    /// <summary>
    /// Code sent as the goodKind parameter; every request method here uses this value.
    /// </summary>
    private const string productkindGCoin = "29";      // 게임코인
    private const string producrkindGPET = "30";        // 펫
    #endregion

    #region Static Fields
    private static RemoteCertificateValidationCallback certValidation;
    #endregion Static Fields
    #region Fields
  
    private string developerKey = string.Empty;
    private string clientId = string.Empty;
    /// <summary>
    /// Base endpoint; each method appends its own path such as "/Goods" or "/Balance".
    /// </summary>
    private string url = "https://testapi.billing-service.example/Billing";
    #endregion Fields

    #region Constructor & Destructor
    /// <summary>
    /// The key is sent as gameKey and the id as userID in every request body.
    /// </summary>
    public HBBilling(string key, string id)
    {
        developerKey = key;
        clientId = id;
    }
    #endregion Constructor & Destructor

    #region Methods
    /// <summary>
    /// 상품 정보 받아오기
    /// </summary>
    public string ProductList()
    {
        // Gets the raw reply text, or the exception message if the request failed, because the
        // helper writes either one to its out parameter.
        string returnValue = string.Empty;

        // 상품 종류
        string productKind = productkindGCoin;

        // 파라미터 생성
        string body = string.Format("gameKey={0}&goodKind={1}", developerKey, productKind);

        bool Result = GetWebRequest(url + "/Goods", body, "POST", out returnValue);

        Debug.Log(url + "/Goods " + returnValue + "  " + Result);

        return returnValue;
    }

    /// <summary>
    /// 결제 초기화
    /// </summary>
    public int SetOrderNo(string productId, out string Result)
    {
        // Result stays empty unless the service answers with status "0".
        Result = string.Empty;
        string returnValue = string.Empty;       

        // 상품 종류
        string productKind = productkindGCoin;

        // 파라미터 생성
        string body = string.Format("gameKey={0}&userID={1}&itemNo={2}&goodKind={3}", developerKey, clientId, productId, productKind);

        bool webRequestResult = GetWebRequest(url + "/Check", body, "POST", out returnValue);

        Debug.Log("/Check " + returnValue + " " + webRequestResult);

        // Strips quote characters so a quoted reply parses as plain tokens. For example, the reply
        // "0|A17" in quotes becomes 0|A17, giving tokens "0" and "A17", so Result is "A17" and the
        // method returns 0.
        returnValue = returnValue.Replace("\"", string.Empty);

        if(webRequestResult == true)
        {
            string[] Token = returnValue.Split('|');

            // 성공시 반환값 설정
            if(Token[0] == "0")
                {
                Result = Token[1];
            }


            // Returns the service status as an int; a first token that is not a number makes
            // int.Parse throw FormatException.
            return int.Parse(Token[0]);
        }

        // -1 marks a request that failed before any status could be read.
        return -1;
    }

    /// <summary>
    /// 상품 결제
    /// </summary>
    public int ChargeProduct(string strInApp_Product_Id, string number, string AcceptNo, string MD5Data, out string returnStringData)
    {        
        string returnValue = string.Empty;
        returnStringData = string.Empty;
       
        // 상품 종류
        string productKind = productkindGCoin;

        // 파라미터 생성
        string body = string.Format("gameKey={0}&userID={1}&itemNo={2}&goodKind={3}&orderNum={4}&acptNo={5}&actEncryt={6}", developerKey, clientId, strInApp_Product_Id,
                                    productKind, number, AcceptNo, MD5Data);

        bool webRequestResult = GetWebRequest(url + "/Charge ", body, "POST", out returnValue);

        Debug.Log("/Charge " + returnValue + " " + webRequestResult);

        returnValue = returnValue.Replace("\"", string.Empty);

        if(webRequestResult == true)
        {
            string[] Token = returnValue.Split('|');

            if (Token[0] == "0")
            {
                // Unlike SetOrderNo, this returns the whole stripped reply, status token included,
                // not only the second token.
                returnStringData = returnValue;
            }

            return int.Parse(Token[0]);
        }

        return -1;
    }

    public string Balance()
    {
        string returnValue = string.Empty;


        // 파라미터 생성
        string body = string.Format("gameKey={0}&userID={1}", developerKey, clientId);

        bool Result = GetWebRequest(url + "/Balance", body, "POST", out returnValue);

        // The bool is not checked, so on failure this returns the exception message with its
        // quotes removed.
        returnValue = returnValue.Replace("\"", string.Empty);       

        return returnValue;
    }
    #endregion Methods
    #region Static Methods
    /// <summary>
    /// Returns true with the response body, or false with the WebException message.
    /// </summary>
    private static bool GetWebRequest(string URL, string data, string method, out string result)
    {
        // Adds a handler to the process-wide ServicePointManager callback that accepts a server
        // certificate only when there are no SSL policy errors. In a combined delegate, the last
        // handler's return value decides.
        ServicePointManager.ServerCertificateValidationCallback
                = (RemoteCertificateValidationCallback)Delegate.Combine(
                        ServicePointManager.ServerCertificateValidationCallback,
                        (RemoteCertificateValidationCallback)((sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None)
                    );

        try
        {
            UTF8Encoding UTF8 = new UTF8Encoding();
            byte[] bufferData = UTF8.GetBytes(data);


            //웹페이지 호출
            HttpWebRequest Req = (HttpWebRequest)WebRequest.Create(URL);

            // Closes the connection after each request instead of reusing it.
            Req.KeepAlive = false;
            Req.Method = method;
            Req.ContentType = "application/x-www-form-urlencoded";
            // The length is the UTF-8 byte count, not the character count. For example, one Hangul
            // syllable encodes to 3 bytes.
            Req.ContentLength = (long)bufferData.Length;

            // The whole body must be written and the stream closed before GetResponse is called.
            Stream st = Req.GetRequestStream();

            st.Write(bufferData, 0, bufferData.Length);
            st.Flush();
            st.Close();

            HttpWebResponse Resp = (HttpWebResponse)Req.GetResponse();
            Stream stream = Resp.GetResponseStream();
            StreamReader sr = new StreamReader(stream, Encoding.UTF8);

            // Reads the entire body as UTF-8 text.
            result = sr.ReadToEnd();

            return true;
        }
        catch (WebException e)
        {
            // Only WebException is caught here; any other exception reaches the caller.
            result = e.Message;
            return false;
        }
    }
    #endregion Static Methods
}
