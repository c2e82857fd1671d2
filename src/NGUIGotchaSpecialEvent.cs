/*
 * Runs a special-event draw animation. Init builds a hidden reward item for each shop product with
 * a nonzero count, shuffles their display order and starts two self-repeating loops: one fades in
 * event texts, the other cycles through reward previews. When the sixth text starts, ShowResult
 * stops both loops, shows the item prepared by SetResultReward with an effect behind it, and
 * enables confirmButton. OnClickConfirm restarts the same sequence without rebuilding the items.
 * SetResultReward must be called before the text loop reaches the result, or no result item is
 * shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIGotchaSpecialEvent : MonoBehaviour
{
    public GameObject rewardItemPrefab;
    public UILabel captionLabel;
    public UILabel eventLabel;
    public UIButton confirmButton;
    public GameObject rewardPlace;

    public float fChangeTextTime = 1.0f;
    public float fChangeRewardTime = 1.0f;

    protected List<NGUIGotchaSpecialEventItem> m_rewardItemList = new List<NGUIGotchaSpecialEventItem>();
    /// <summary>
    /// A random permutation of indices into m_rewardItemList that sets the order in which previews
    /// appear.
    /// </summary>
    public List<int> rewardShowIndexList = new List<int>();

    public string strResultEffectName = string.Empty;

    protected string m_strCaption;
    protected int m_iShopID;
    protected NGUIGotchaSpecialEventItem resultItem;
    protected stShopData stShopdata;

    /// <summary>
    /// Number of the next event text, from 1 to 6; once text 6 has been started, the loop ends.
    /// </summary>
    private int uIndex = 1;
    private int rewardShowIndex = 0;
    /// <summary>
    /// Set by ShowResult; both loops check it and stop repeating once it is true.
    /// </summary>
    private bool bIsResult = false;
    private GameObject objResultEffect;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        if(confirmButton != null)
            confirmButton.isEnabled = false;
    }

    public void Init(string strCaption, int iShopID)
    {
        m_strCaption = strCaption;
        m_iShopID = iShopID;
        if(DataManager.GetShopData(iShopID, out stShopdata))
        {
            for(int i = 0; i < stShopdata.nProductNum.Length; i++)
            {
                // Products with a zero count get no item, so m_rewardItemList can be shorter than
                // the product arrays.
                if (stShopdata.nProductNum[i] == 0)
                    continue;
                
                NGUIGotchaSpecialEventItem item = NGUITools.AddChild(rewardPlace.gameObject, rewardItemPrefab).GetComponent<NGUIGotchaSpecialEventItem>() as NGUIGotchaSpecialEventItem;
                
                if(item != null)
                {
                    item.Init(stShopdata.strItemID[i], stShopdata.nProductNum[i], stShopdata.uiRewardCount[i]);
                    item.Hide();
                    m_rewardItemList.Add(item);
                }
            }
        }

        List<int> intTemp = new List<int>();
        for(int i = 0; i < m_rewardItemList.Count; i++)
        {
            intTemp.Add(i);
        }

        // Draws without replacement from intTemp. With 3 items, the first draw picks from {0,1,2},
        // say 1, and the next from {0,2}, giving a permutation such as 1, 2, 0.
        for(int i = 0; i < m_rewardItemList.Count; i++)
        {
            int random = UnityEngine.Random.Range(0, intTemp.Count);
            rewardShowIndexList.Add(intTemp[random]);
            intTemp.RemoveAt(random);
        }

        uIndex = 1;
        rewardShowIndex = 0;
        bIsResult = false;
        ShowEventText();
        ShowPreviewReward();
    }

    public void SetResultReward(string strItemID, int iCount, int iTextureID)
    {
        // The result item is created hidden; ShowResult later reveals it and places the result
        // effect behind its texture.
        resultItem = NGUITools.AddChild(rewardPlace.gameObject, rewardItemPrefab).GetComponent<NGUIGotchaSpecialEventItem>() as NGUIGotchaSpecialEventItem;

        if (resultItem != null)
        {
            resultItem.Init(strItemID, iCount, iTextureID);
            resultItem.Hide();
        }
    }

    private void ShowEventText()
    {
        if(bIsResult == true || eventLabel == null)
            return;

        // The text key is built from the shop caption and uIndex; caption X with uIndex 2 gives
        // X_EventText_2.
        eventLabel.text = DataManager.TEXT(string.Format("{0}_EventText_{1}", stShopdata.acCaption, uIndex));
        
        TweenAlpha alpha = TweenAlpha.Begin(eventLabel.gameObject, 0f, 0f);
        UITweener tween = TweenAlpha.Begin(eventLabel.gameObject, fChangeTextTime, 1f);
        tween.method = UITweener.Method.easeOutExpo;
        // Finishing the fade calls this method again, which keeps the text loop running until
        // bIsResult stops it.
        tween.SetOnFinished(new EventDelegate(delegate () 
        {
            ShowEventText();
        }));

        uIndex++;

        // Timing: text 1 starts at 0 and each later text one fChangeTextTime after the previous,
        // so text 6 starts at 5 × fChangeTextTime. ShowResult runs at that same moment, while text
        // 6 is still fading in.
        if(uIndex > 6)
        {
            ShowResult();
        }
    }

    private void ShowPreviewReward()
    {
        if (bIsResult == true)
            return;

        int iRewardIndex = rewardShowIndexList[rewardShowIndex];

        // When the fade ends, the item is hidden and the next index in rewardShowIndexList is
        // shown, wrapping to 0 after the last.
        m_rewardItemList[iRewardIndex].Show(fChangeRewardTime, new EventDelegate(delegate ()
        {
            m_rewardItemList[iRewardIndex].Hide();
            ChangePreviewReward();
        }));
    }

    private void ChangePreviewReward()
    {
        rewardShowIndex++;
        if (rewardShowIndex >= m_rewardItemList.Count)
        {
            rewardShowIndex = 0;
        }

        ShowPreviewReward();
    }

    private void ShowResult()
    {
        m_rewardItemList[rewardShowIndex].Hide();

        if (confirmButton != null)
            confirmButton.isEnabled = true;

        GameObject objEffect = NGUITools.AddChild(rewardPlace, MainController.dataMgr.LoadFXObj(strResultEffectName));

        NGUIRenderQueueModifier modifier = objEffect.AddComponent<NGUIRenderQueueModifier>();
        objResultEffect = objEffect;
        
        if (resultItem != null)
        {
            UIWidget tex =  resultItem.rewardTexture;
            modifier.m_target = tex;
            modifier.m_type = NGUIRenderQueueModifier.RenderType.BACK;
            resultItem.Show();
        }

        bIsResult = true;
    }

    /// <summary>
    /// The items and their shuffled order from Init are reused; only the counters and the flag are
    /// reset before both loops restart.
    /// </summary>
    public void OnClickConfirm()
    {
        if (confirmButton != null)
            confirmButton.isEnabled = false;

        uIndex = 1;
        rewardShowIndex = 0;
        bIsResult = false;
        ShowEventText();
        ShowPreviewReward();
        resultItem.Hide();
        Destroy(objResultEffect.gameObject);
    }
}
