using UnityEngine;

/// <summary>
/// Reconnects a real-time PVP battle whose socket dropped. OnDisconnected starts a wait of
/// RECONNECT_DELAY seconds, after which it asks MainController to connect again; a failed connect
/// (RestartDisconnectedTime) starts the wait over. MainController counts the successful
/// reconnects in nReconnectCnt, gives the battle up after two, and zeroes
/// fDisconnectedCheckDelay, the time since the connection last came up.
/// </summary>
public class DisConnectReconniction : MonoBehaviour
{
	public const float RECONNECT_DELAY = 3f;

	public int nReconnectCnt = 0;
	public float fDisconnectedCheckDelay = 0f;

	private bool m_bDisconnected = false;
	private bool m_bConnecting = false;
	private float m_fWaitTime = 0f;

	public void OnDisconnected()
	{
		m_bDisconnected = true;
		m_bConnecting = false;
		m_fWaitTime = 0f;
	}

	public void RestartDisconnectedTime()
	{
		m_bConnecting = false;
		m_fWaitTime = 0f;
	}

	void Update()
	{
		if (!m_bDisconnected)
		{
			fDisconnectedCheckDelay += Time.deltaTime;
			return;
		}

		if (m_bConnecting)
		{
			// The connect answered with a socket: the battle goes on.
			if (MainController.Instance.IsPVPSockCreated())
			{
				m_bDisconnected = false;
				m_bConnecting = false;
			}
			return;
		}

		m_fWaitTime += Time.deltaTime;
		if (m_fWaitTime >= RECONNECT_DELAY)
		{
			m_bConnecting = true;
			MainController.Instance.ConnectPVPServer();
		}
	}
}
