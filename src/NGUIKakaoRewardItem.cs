/*
 * Fills one invite-reward row: a SHOP reward shows that shop item's icon at double scale and its
 * localized name, any other kind shows the ruby icon and count, and the invite message embeds that
 * text.
 */
using UnityEngine;

public class NGUIKakaoRewardItem : MonoBehaviour
{
	public UITexture			rewardTexture;
	public UILabel				rewardLabel;
	public UILabel				invitationCntLabel;
	public UILabel				invitationLabel;
	public UITexture			rewardCompleted;
	
	protected stKakaoRewardData	_tVO = default(stKakaoRewardData);
	
	public void SetInfo(stKakaoRewardData vo, int nCount)
	{
		_tVO = vo;
		
		if(invitationCntLabel != null)
			invitationCntLabel.text = vo.nInvitationCount.ToString();
		
		string rewardContent = string.Empty;
		
		if(vo.strRewardKind == "SHOP")
		{
			stShopData stData;
			
			// If the shop lookup fails, the texture and label are left as they were and
			// rewardContent stays empty in the message.
			if(DataManager.GetShopData(vo.nRewardKindValue, out stData))
			{
				if(rewardTexture != null)
				{
					rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages(stData.strIcon);
					rewardTexture.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
				}
				if(rewardLabel != null)
				{
					rewardLabel.text = string.Empty;
				}
				rewardContent = DataManager.TEXT(stData.strNameKey);
			}
		}
		else
		{
			if(rewardTexture != null)
				rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			
			if(rewardLabel != null)
				rewardLabel.text = "x" + vo.nRubyCount.ToString();
			
			rewardContent = DataManager.TEXT("Ruby") + string.Format(DataManager.TEXT("Count{0}"), vo.nRubyCount.ToString());
		}
		
		CheckInvite(nCount);
		
		if(invitationLabel != null)
			invitationLabel.text = string.Format(DataManager.TEXT("kakao invite reward message"), rewardContent);
	}
	
	public void CheckInvite(int nCount)
	{
		if(rewardCompleted != null)
		{
			// Example: a threshold of 5 with 5 invites shows the mark; CheckInvite can be called
			// alone to update it later.
			rewardCompleted.gameObject.SetActive(_tVO.nInvitationCount <= nCount);
		}
	}
}
