/*
 * Draws one attendance reward: its member goal, name, icon, progress bar and receive button, plus
 * a stamp animation when it is claimed. SetInfo stores the stGuildAttend entry and the claim
 * callback, and sizes the icon and bar. SetRewardUI then toggles colors, backgrounds, effects and
 * the button from the received and finished flags. A click passes the entry's data_number to the
 * callback; once the claim succeeds, CompleteReward plays the stamp and finally applies the
 * received state.
 */
using UnityEngine;
using System;

public class NGUIGuildAttendReward : MonoBehaviour
{
    public UILabel goalLabel;
    public UILabel nameLabel;
    public UITexture normalBGTexture;
    public UITexture finalBGTexture;
    public UITexture getEffectTexture;
    public UITexture finalEffectTexture;
    public UITexture rewardTexture;
    public UITexture completeTexture;
    public UIButton receiveButton;

    public UITexture progressBG;
    public UIProgressBar progressBar;
    
    /// <summary>
    /// Reads 0 and ignores writes when no progress bar is assigned.
    /// </summary>
    public float progress
    {
        get
        {
            if (progressBar != null)
            {
                return progressBar.value;
            }
            return 0;
        }
        set
        {
            if (progressBar != null)
            {
                progressBar.value = value;
            }
        }
    }

    /// <summary>
    /// Set only when SetInfo runs to its end; until then, clicks do nothing.
    /// </summary>
    OnReceiveAttendReward OnReceiveAttendRewardCallback;

    /// <summary>
    /// A data_number of 0 marks an unset entry; otherwise data_number is used as a 1-based position
    /// in tkGuildAttendRewardDB.
    /// </summary>
    stGuildAttend attendReward;
    
    /// <summary>
    /// True only for the entry whose data_number equals the DB count, which is the last reward.
    /// Example: with 6 rewards, data_number 6 is final.
    /// </summary>
    public bool IsFinal
    {
        get
        {
            if (attendReward.data_number == 0)
            {
                return false;
            }

            if (DataManager.tkGuildAttendRewardDB.Count == attendReward.data_number)
            {
                return true;
            }

            return false;
        }
    }

    // Use this for initialization
    void Start ()
    {
    
    }
    
    /// <summary>
    /// Receives the entry's 1-based data_number.
    /// </summary>
    public delegate void OnReceiveAttendReward(int index);

    public void SetInfo(stGuildAttend kAttendReward, OnReceiveAttendReward call, float fProgressBarSpace)
    {
        // An entry with data_number 0 is dropped without being stored.
        if (kAttendReward.data_number == 0)
        {
            return;
        }

        attendReward = kAttendReward;
        // An out-of-range number is stored, but the labels, icon, bar and callback are left unset.
        if (DataManager.tkGuildAttendRewardDB.Count < attendReward.data_number || attendReward.data_number <=0)
        {
            return;
        }
        
        if (goalLabel != null)
        {
            // The goal is read from the DB at data_number - 1, not from the passed entry.
            goalLabel.text = string.Format( DataManager.TEXT( "Guild_AttendReward_MemberNum" ), DataManager.tkGuildAttendRewardDB[attendReward.data_number - 1].reward_member_num);
        }
        
        if (nameLabel != null)
        {
            nameLabel.text = DataManager.TEXT( attendReward.reward_name );
        }
        
        if (rewardTexture != null)
        {
            // The icon is chosen by reward_type. An unknown type, or a SHOP id that GetShopData
            // can't find, keeps the current texture.
            if (attendReward.reward_type.Equals("GOLD"))
            {
                rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Gold_20000");
            }
            else if (attendReward.reward_type.Equals("RICE"))
            {
                rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Rice_Big");
            }
            else if(attendReward.reward_type.Equals("JEWEL"))
            {
                rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_100");

            }
            else if (attendReward.reward_type.Equals("CRYSTAL"))
            {
                rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");                
            }
            else if (attendReward.reward_type.Equals("SHOP"))
            {
                stShopData shopData = new stShopData();
                if (DataManager.GetShopData(attendReward.reward_value, out shopData))
                {
                    rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
                }
            }

            // MakePixelPerfect with a free ratio sets the icon to its texture's native size. Every
            // type but CRYSTAL is then rescaled to 8/10 of the normal background's width, keeping
            // its ratio. Example: a background width of 150 gives 150 * 8 / 10 = 120 in integer
            // math.
            rewardTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            rewardTexture.MakePixelPerfect();
            if (!attendReward.reward_type.Equals("CRYSTAL"))
            {
                rewardTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                rewardTexture.width = normalBGTexture.width*8/10;
            }
        }       

        //progress bar init...
        if (progressBG != null)
        {
            // The first reward has no bar leading to it, so its bar is hidden. The widened width
            // is truncated to an int; for example, 40 + 126.7 gives 166.
            NGUITools.SetActive(progressBG.gameObject, attendReward.data_number == 1 ? false : true);
            // The bar grows by its own width plus the spacing.
            progressBG.width = (int)(progressBG.localSize.x + fProgressBarSpace);
        }

        OnReceiveAttendRewardCallback = call;       
    }

    /// <summary>
    /// Forwards data_number to the popup's handler, which sends the claim request.
    /// </summary>
    public void OnClickReceive()
    {
        if (attendReward.data_number == 0)
        {
            return;
        }

        if (OnReceiveAttendRewardCallback != null)
        {
            OnReceiveAttendRewardCallback(attendReward.data_number);
        }        
    }

    /// <summary>
    /// Returns without any change when there is no stamp texture. Otherwise the stamp jumps to
    /// three times its size, waits on a 0.5-second delay tween, then shrinks back to normal over
    /// 0.5 seconds with ease-in while the received state is applied.
    /// </summary>
    public void CompleteReward()
    {
        if (completeTexture == null)
        {
            return;
        }
        
        if (receiveButton != null)
        {
            receiveButton.isEnabled = false;
        }
        
        if (completeTexture != null)
        {
            NGUITools.SetActive(completeTexture.gameObject, true);
        }
        
        TweenScale.Begin(completeTexture.gameObject, 0f, new Vector3(3f,3f,3f) );
        UITweener tweenDelay = TweenDelay.Begin(completeTexture.gameObject, 0.5f);
        EventDelegate onFinishShowWin = new EventDelegate(() =>
                                                          {
            TweenScale scale =  TweenScale.Begin(completeTexture.gameObject, 0.5f, new Vector3(1f,1f,1f) );
            scale.method = UITweener.Method.EaseIn;
            SetCompleteRewardUI();
        });

        // oneShot drops the delegate after its first call, so later finishes don't run it again.
        onFinishShowWin.oneShot = true;
        tweenDelay.AddOnFinished(onFinishShowWin);
    }

    /// <summary>
    /// isCanReceive is the constant true, so comparing with it just tests isFinish. Received
    /// rewards turn gray and show the stamp, and the button is enabled only for a finished,
    /// unclaimed reward. Example: isReceive false with isFinish true enables it; isReceive true
    /// disables it whatever isFinish is.
    /// </summary>
    public void SetRewardUI(bool isReceive, bool isFinish)
    {
        const bool isCanReceive = true;

        if (goalLabel != null)
        {
            goalLabel.color = isReceive ? Color.gray : Color.white;
        }
        
        if (nameLabel != null)
        {
            nameLabel.color = isReceive ? Color.gray : Color.white;
        }
        
        // The final reward switches to its own background and keeps its special effect on until
        // claimed; its get effect is always off.
        if (IsFinal)        //최종 보상...
        {
            if (normalBGTexture != null)
            {
                NGUITools.SetActive(normalBGTexture.gameObject, false);
            }
            
            if (finalBGTexture != null)
            {
                NGUITools.SetActive(finalBGTexture.gameObject, true);
            }
            
            if (finalBGTexture != null)
            {
                finalBGTexture.color = isReceive ? Color.gray : Color.white;
            }

            if (finalEffectTexture != null)
            {
                NGUITools.SetActive(finalEffectTexture.gameObject, !isReceive ? true : false);
            }

            if (getEffectTexture != null)
            {
                NGUITools.SetActive(getEffectTexture.gameObject, false);
            }
        }
        else
        {
            if (normalBGTexture != null)
            {
                NGUITools.SetActive(normalBGTexture.gameObject, true);
            }
            
            if (finalBGTexture != null)
            {
                NGUITools.SetActive(finalBGTexture.gameObject, false);
            }
            
            if (normalBGTexture != null)
            {
                normalBGTexture.color = isReceive ? Color.gray : Color.white;
            }
    
            if (getEffectTexture != null)
            {
                // A non-final reward shows the get effect only when it is finished and unclaimed.
                NGUITools.SetActive(getEffectTexture.gameObject, !isReceive && isFinish == isCanReceive ? true : false);
            }           
        }

        if (rewardTexture != null)
        {
            rewardTexture.color = isReceive ? Color.gray : Color.white;
        }
        
        if (completeTexture != null)
        {
            NGUITools.SetActive(completeTexture.gameObject, isReceive);
        }
        
        if (receiveButton != null)
        {
            receiveButton.isEnabled = (isReceive == false && isFinish == isCanReceive);
        }
    }
    
    /// <summary>
    /// Applies the claimed state: received and finished.
    /// </summary>
    void SetCompleteRewardUI()
    {
        const bool isReceive = true;
        const bool isCanReceive = true;
        SetRewardUI(isReceive, isCanReceive);
    }
}
