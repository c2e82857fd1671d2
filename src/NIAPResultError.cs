/*
 * Holds a native error reply parsed from JSON as a code string and a message string; Build parses,
 * the getters read back, and ToString formats both for logs.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class NIAPResultError
{
    /*
     * ["code":"",
     *  "message":""
     * ]
     * 
     */
    private string _iCode;
    private string _iMessage;

    public NIAPResultError(string code, string message)
    {
        _iCode = code;
        _iMessage = message;
    }

    /// <summary>
    /// Reads only the code and message keys, so a numeric code in the JSON still comes back as
    /// text.
    /// </summary>
    public static NIAPResultError Build(string msg)
    {
        JSONNode jsonObj = JSON.Parse(msg);
        String code = (string)jsonObj[NIAPConstant.Param.CODE];
        String message = (string)jsonObj[NIAPConstant.Param.MESSAGE];

        return new NIAPResultError(code, message);
        
    }

    public string getCode()
    {
        return _iCode;
    }

    public string getMessage()
    {
        return _iMessage;
    }

    /// <summary>
    /// For example code "3" and message "fail" give "[NIAPError] code : 3, message : fail".
    /// </summary>
    public override string ToString()
    {       
        return "[NIAPError] code : " + _iCode
             + ", message : " + _iMessage;
    
    }
}
