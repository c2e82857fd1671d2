/*
 * One row of a promotion list showing name, required count and reward. The reward is gold if
 * positive, otherwise ruby with its icon loaded. The current entry is drawn green with an arrow.
 */
using UnityEngine;

public class NGUIpromotionlistItem : MonoBehaviour {
	
	[System.Serializable]
	public class NGUIWidget
	{
		public UILabel 		name;
		public UILabel 		needCnt;
		public UILabel 		rewardCnt;
		public UITexture	goldTexture;
		public UITexture	rubyTexture;
		public GameObject	arrow;
	}
	public NGUIWidget nguiWidget;
	
	/// <summary>
	/// Both reward icons and the arrow start hidden, and SetInfo turns on only those it needs.
	/// </summary>
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		NGUITools.SetActive (nguiWidget.goldTexture.gameObject, false);
		NGUITools.SetActive (nguiWidget.rubyTexture.gameObject, false);
		NGUITools.SetActive (nguiWidget.arrow.gameObject, false);
	}

	public void SetInfo(stPromotionData data, bool isnow )
	{
		nguiWidget.name.text = DataManager.TEXT (data.m_Name);;

		nguiWidget.needCnt.text = data.nNeedCount.ToString ();
		if(data.reward_gold > 0)
		{
			nguiWidget.rewardCnt.text = data.reward_gold.ToString ();
			NGUITools.SetActive (nguiWidget.goldTexture.gameObject, true);
		}else{
			nguiWidget.rewardCnt.text = data.reward_ruby.ToString ();
			NGUITools.SetActive (nguiWidget.rubyTexture.gameObject, true);
			// The ruby icon is replaced only when the texture loads; otherwise the assigned
			// texture stays.
			Texture2D texture1 = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			if(texture1)
			{
				nguiWidget.rubyTexture.mainTexture = (Texture)texture1;
				nguiWidget.rubyTexture.MakePixelPerfect();
			}
		}


		// Colors and the arrow are changed only when isnow is true.
		if(isnow)
		{
			nguiWidget.name.color =Color.green;
			nguiWidget.needCnt.color =Color.green;
			nguiWidget.rewardCnt.color= Color.green;
			NGUITools.SetActive (nguiWidget.arrow , true);
		}

	}
	
	


}
