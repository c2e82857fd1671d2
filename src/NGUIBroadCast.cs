using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Banner across the top of the screen for chat-server broadcasts: channel and chat messages,
/// server notices and completed missions. Messages wait in a queue and each stays up for
/// SHOW_TIME seconds. The one banner in the scene is Instance.
/// </summary>
public class NGUIBroadCast : MonoBehaviour
{
	public const float SHOW_TIME = 5f;

	public static NGUIBroadCast Instance = null;

	public UIWidget container;
	public UILabel messageLabel;
	public UILabel noticeLabel;

	private struct stMessage
	{
		public string text;
		public bool notice;
	}

	private Queue<stMessage> m_Messages = new Queue<stMessage>();
	private List<KeyValuePair<int, int>> m_CompletedMissions = new List<KeyValuePair<int, int>>();
	private float m_fRemainTime = 0f;

	void Awake()
	{
		Instance = this;
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		Hide();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void Show(string text)
	{
		Enqueue(text, false);
	}

	public void ShowNotice(string text)
	{
		Enqueue(text, true);
	}

	/// <summary>
	/// Remembers a completed mission (group and number, as the server sends them) until
	/// ShowCompletedMission puts it up.
	/// </summary>
	public void InsertCompletedMission(int mission1, int mission2)
	{
		KeyValuePair<int, int> mission = new KeyValuePair<int, int>(mission1, mission2);
		if (!m_CompletedMissions.Contains(mission))
			m_CompletedMissions.Add(mission);
	}

	/// <summary>
	/// Puts up every remembered completed mission.
	/// </summary>
	public void ShowCompletedMission()
	{
		for (int i = 0; i < m_CompletedMissions.Count; i++)
		{
			Enqueue(string.Format(DataManager.TEXT("Mission {0}-{1} completed."), m_CompletedMissions[i].Key, m_CompletedMissions[i].Value), true);
		}
		m_CompletedMissions.Clear();
	}

	private void Enqueue(string text, bool notice)
	{
		if (string.IsNullOrEmpty(text))
			return;

		stMessage message;
		message.text = text;
		message.notice = notice;
		m_Messages.Enqueue(message);
	}

	void Update()
	{
		if (m_fRemainTime > 0f)
		{
			m_fRemainTime -= Time.deltaTime;
			if (m_fRemainTime > 0f)
				return;
			Hide();
		}

		if (m_Messages.Count == 0)
			return;

		stMessage next = m_Messages.Dequeue();
		UILabel label = (next.notice && noticeLabel != null) ? noticeLabel : messageLabel;
		label.text = next.text;
		if (container != null)
			NGUITools.SetActive(container.gameObject, true);
		NGUITools.SetActive(label.gameObject, true);
		m_fRemainTime = SHOW_TIME;
	}

	private void Hide()
	{
		if (messageLabel != null)
			NGUITools.SetActive(messageLabel.gameObject, false);
		if (noticeLabel != null)
			NGUITools.SetActive(noticeLabel.gameObject, false);
		if (container != null)
			NGUITools.SetActive(container.gameObject, false);
	}
}
