/*
 * Holds a native reply parsed from JSON as two strings, a result and an extra value; Build does
 * the parsing, and the getters only read back what it stored.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class NIAPResult
{
    /*
     * ["result":"",
     *  "extra":""
     * ]
     */
    private string _iResult;
    private string _iExtraValue;

    public NIAPResult(string result, string extra)
    {
        _iResult = result;
        _iExtraValue = extra;
    }

    /// <summary>
    /// Reads the result and extra keys from the parsed message by string cast; keys other than
    /// these two are ignored.
    /// </summary>
    public static NIAPResult Build(string msg)
    {
        JSONNode jsonObj = JSON.Parse(msg);
        String result = (string)jsonObj[NIAPConstant.Param.RESULT];
        String extra = (string)jsonObj[NIAPConstant.Param.EXTRA];

        return new NIAPResult(result, extra);
        
    }

    public string getResult()
    {
        return _iResult;
    }

    public string getExtraValue()
    {
        return _iExtraValue;
    }

    /// <summary>
    /// Log-friendly form with fixed labels, for example "[NIAPResult] result : ok, extra : 42".
    /// </summary>
    public override string ToString()
    {
        return "[NIAPResult] result : " + _iResult
             + ", extra : " + _iExtraValue;
    }
}
