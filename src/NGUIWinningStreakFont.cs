using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// NGUIWinningStreakFont.cs
/// 연승횟수에 따른 글자색이 변하는 클래스입니다.
/// </summary>
public class NGUIWinningStreakFont : MonoBehaviour
{
	public UILabel numberLabel;

	// Use this for initialization
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Only sets the number; the label's colour is not changed here.
	/// </summary>
	public void Init(int streak)
	{
		numberLabel.text = streak.ToString();
	}
}
