/*
 * Times code sections by key: the first Start call with a key stores the current real time, and
 * the next call with that key logs the seconds elapsed and removes the key, so the following call
 * begins a new measurement.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerformChecker
{
	private static bool _enabled = true;
	private static Dictionary<string, float> _dicStack = new Dictionary<string, float>();

	public static void Start(string key)
	{
		if (!_enabled)
			return;

		if (string.IsNullOrEmpty(key))
			return;

		if (!_dicStack.ContainsKey (key)) 
		{
			_dicStack[key] = Time.realtimeSinceStartup;
		} 
		else 
		{
			End(key);
		}
	}

	private static void End(string key)
	{
		if (!_enabled)
			return;

		if (string.IsNullOrEmpty(key))
			return;

		if (_dicStack.ContainsKey(key))
		{
			// Real time since startup, so stored 2.0 and current 2.5 log 0.5 sec.
			float f = Time.realtimeSinceStartup - _dicStack[key];

			Debug.Log("**************************************************************");
			Debug.Log("******** PERFORMCHECKER ****** [" + key + "] : " + f + " sec");
			Debug.Log("**************************************************************");
			_dicStack.Remove(key);

		}

	}

}
