using System;
using UnityEngine;

/// <summary>
/// Sign-in through the platform's game service. Its answer is a '|'-separated status: "0" and
/// the signature fields on success, anything else on failure. No such service runs here, so
/// Authenticate answers that sign-in is unavailable.
/// </summary>
public class GameCenterAuth : MonoBehaviour
{
	public const string SUCCESS = "0";
	public const string FAILURE = "1";

	private Action<string> m_callback;

	public void Init(Action<string> callback)
	{
		m_callback = callback;
	}

	public void Authenticate()
	{
		if (m_callback != null)
			m_callback(FAILURE + "|GameCenter is not available");
	}
}
