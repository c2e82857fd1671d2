/*
 * Plays the equipment reinforce sequence: material cards fly into the smith, the smith animation
 * loops, effects fire and a result panel fades in. A caller first calls SetInfo (inventory gear,
 * iCurMode 0) or SetEquipItemInfo (adjutant gear), which build the cards and store a callback, and
 * Start then runs RunStart or RunAdjutantStart. Their tweens end in OnFinished01_BGFadeIn, which
 * sets bLoop so Update replays smithAnimation; the last play schedules OnFinished02_AnimEnd, which
 * shows the result and the button whose OnClickConfirm hands the data back. A second component
 * gives a renderer its own material copy with a chosen render queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIReinforce : MonoBehaviour
{
    public Transform cameraBack;
    public UIWidget cardPlace;
    public UITexture bgTexture;
    public UIButton resultButton;

    public GameObject smithModelPlace;

    public Animation smithAnimation;
    public GameObject equipmentItemPrefab;

    public Vector3 cardPositionOffset;

    /// <summary>
    /// Number of times smithAnimation plays after the fade-in; count tracks the plays started so
    /// far.
    /// </summary>
    public int animationLoopCount = 1;

    public NGUIInvenGemsReinforceResult reinforceResult;
    public NGUIAdjutantItemReinforceResult reinforceAdjutantItemResult;

    /// <summary>
    /// Each card's tweens last cardMoveTime, and card i starts i * cardMoveDelay seconds after card
    /// 0.
    /// </summary>
    public float cardMoveTime = 0.8f;
    public float cardMoveDelay = 0.1f;
    public float jumpHeight = 300f;

    public GameObject smithEffect;

    /// <summary>
    /// FX names loaded through LoadFXObj when the animation ends; null entries are skipped.
    /// </summary>
    public string[] effect;
    public string[] backEffect;

    public string cardEffect;

    /// <summary>
    /// Nothing here resets count, so the play loop runs once per component.
    /// </summary>
    int count = 0;

    NGUIInvenEquipmentItem[] dataEquipItemList = null;
    NGUIInvenEquipItemData currentEquipItemData = null;

    public GameObject equipmentAdjutantItemPrefab;
    NGUISelectAdjutantEquipItem[] dataEquipAdjutantItemList = null;
    NGUISelectAdjutantEquipData currentSelectAdjutantData = null;

    const int num = 0;
    bool bLoop = false;

    /// <summary>
    /// 0 selects inventory gear (RunStart, stat copy on confirm); any other value selects the
    /// adjutant path. Only SetEquipItemInfo assigns it.
    /// </summary>
    public int iCurMode = 0;
    /// <summary>
    /// Passed to the adjutant result panel; 0 also hides cameraBack when the result appears.
    /// </summary>
    public int iEquipItemSuccess = 0;

    stItem changedItem;

    /// <summary>
    /// Number of cards animated. The setup calls set it to their list's count and the preview path
    /// sets 5; the card loops index the arrays up to it.
    /// </summary>
    int dataCount = 2;
    /// <summary>
    /// Data must be set before Start runs. With neither data object set, RunStart is invoked after
    /// half a second and checks currentEquipItemData again at that point.
    /// </summary>
    void Start()
    {
        if (currentEquipItemData == null && currentSelectAdjutantData == null)
        {
            Invoke("RunStart", 0.5f);
        }
        else
        {
            if(iCurMode == 0)
            {
                RunStart();
            }
            else
            {
                RunAdjutantStart();
            }
        }
    }
    void RunAdjutantStart()
    {
        // The zero-length call snaps the background to transparent, then the second call fades it
        // to opaque over one second; the easing is set on the returned tween.
        UITweener tweenResult = TweenAlpha.Begin(bgTexture.gameObject, 0f, 0f);
        TweenAlpha.Begin(bgTexture.gameObject, 1f, 1f);
        tweenResult.method = UITweener.Method.easeInOutSine;

        if (dataEquipAdjutantItemList != null)
        {
            // The finish callback fires just before the last card ends: with 3 cards, delay 0.1
            // and move time 0.8, the last card ends at 1.0 s and the callback comes at 0.3 + 0.8 -
            // 0.33 = 0.77 s.
            float delay = dataEquipAdjutantItemList.Length * cardMoveDelay + cardMoveTime - 0.33f;
            tweenResult = TweenDelay.Begin(bgTexture.gameObject, delay);

            EventDelegate onFin = new EventDelegate(this, "OnFinished01_BGFadeIn");
            // oneShot drops the delegate after it fires once, so a reused tween will not call it
            // again.
            onFin.oneShot = true;
            tweenResult.AddOnFinished(onFin);

            for (int i = 0; i < dataCount; i++)
            {
                // Cards jump to the local origin; the height adds the card's distance below it, so
                // a card at y = -100 gets 400 with the default jumpHeight of 300.
                float difPosY = -1 * dataEquipAdjutantItemList[i].transform.localPosition.y;
                tweenResult = TweenJump.Begin(dataEquipAdjutantItemList[i].gameObject, cardMoveTime, Vector3.zero, jumpHeight + difPosY, 1);
                tweenResult.method = UITweener.Method.Linear;
                tweenResult.delay = i * cardMoveDelay;

                tweenResult = TweenAlpha.Begin(dataEquipAdjutantItemList[i].gameObject, cardMoveTime, 0f);
                tweenResult.method = UITweener.Method.easeInExpo;
                tweenResult.delay = i * cardMoveDelay;

                // Fade and shrink to a quarter of the size share the jump's duration and delay, so
                // the card disappears as it lands.
                tweenResult = TweenScale.Begin(dataEquipAdjutantItemList[i].gameObject, cardMoveTime, new Vector3(0.25f, 0.25f, 0.25f));
                tweenResult.method = UITweener.Method.easeInExpo;
                tweenResult.delay = i * cardMoveDelay;

                if (MainController.soundMgr != null)
                {
                    // Using this card's tween delay starts each sound with its own card.
                    MainController.soundMgr.PlaySoundInResourceWithDelay("FX/UI/Item_Upgrade2", 1f, tweenResult.delay);
                }
            }
        }
        else
        {
            // With no cards the handler hangs on the background fade, so the loop begins when the
            // background is fully opaque.
            EventDelegate onFin = new EventDelegate(this, "OnFinished01_BGFadeIn");
            onFin.oneShot = true;
            tweenResult.AddOnFinished(onFin);
        }
    }
    void RunStart()
    {
        // With no inventory data this is preview mode: five sample cards from TEST_SetItemList,
        // with dataCount matched to them.
        if (currentEquipItemData == null)
        {
            dataCount = 5;
            TEST_SetItemList();
        }

        UITweener tweenResult = TweenAlpha.Begin(bgTexture.gameObject, 0f, 0f);
        TweenAlpha.Begin(bgTexture.gameObject, 1f, 1f);
        tweenResult.method = UITweener.Method.easeInOutSine;

        if (dataEquipItemList != null)
        {
            float delay = dataEquipItemList.Length * cardMoveDelay + cardMoveTime - 0.33f;
            tweenResult = TweenDelay.Begin(bgTexture.gameObject, delay);

            EventDelegate onFin = new EventDelegate(this, "OnFinished01_BGFadeIn");
            onFin.oneShot = true;
            tweenResult.AddOnFinished(onFin);

            for (int i = 0; i < dataCount; i++)
            {
                float difPosY = -1 * dataEquipItemList[i].transform.localPosition.y;
                tweenResult = TweenJump.Begin(dataEquipItemList[i].gameObject, cardMoveTime, Vector3.zero, jumpHeight + difPosY, 1);
                tweenResult.method = UITweener.Method.Linear;
                tweenResult.delay = i * cardMoveDelay;

                tweenResult = TweenAlpha.Begin(dataEquipItemList[i].gameObject, cardMoveTime, 0f);
                tweenResult.method = UITweener.Method.easeInExpo;
                tweenResult.delay = i * cardMoveDelay;

                tweenResult = TweenScale.Begin(dataEquipItemList[i].gameObject, cardMoveTime, new Vector3(0.25f, 0.25f, 0.25f));
                tweenResult.method = UITweener.Method.easeInExpo;
                tweenResult.delay = i * cardMoveDelay;
            
                        if (MainController.soundMgr != null)
                        {
                            MainController.soundMgr.PlaySoundInResourceWithDelay("FX/UI/Item_Upgrade2", 1f, tweenResult.delay);
                        }
            }
        }
        else
        {
            EventDelegate onFin = new EventDelegate(this, "OnFinished01_BGFadeIn");
            onFin.oneShot = true;
            tweenResult.AddOnFinished(onFin);
        }
    }

    void Update()
    {
        // Each time the clip stops while plays remain, count rises and the clip restarts. The play
        // that makes count equal animationLoopCount also schedules OnFinished02_AnimEnd 0.2 s
        // before that play ends. With a limit of 2: count goes to 1 and plays, then on stopping
        // goes to 2, schedules the end and plays again.
        if (bLoop && count < animationLoopCount && !smithAnimation.isPlaying)
        {
            count++;
            if (count == animationLoopCount)
            {
                AnimationClip anim = smithAnimation.clip;

                UITweener tweenResult = TweenDelay.Begin(gameObject, anim.length - 0.2f);

                EventDelegate onFin = new EventDelegate(this, "OnFinished02_AnimEnd");
                onFin.oneShot = true;
                tweenResult.AddOnFinished(onFin);
            }

            smithAnimation.Play();
        }

        // Clears the flag once the limit is reached so Update stops checking the animation.
        if (bLoop && count >= animationLoopCount)
        {
            bLoop = false;
        }
    }

    /// <summary>
    /// Builds five preview cards 138 units apart under cardPlace, each with the cardEffect object
    /// as a child; no item data is given to them.
    /// </summary>
    public void TEST_SetItemList()
    {
        dataEquipItemList = new NGUIInvenEquipmentItem[5];

        for (int i = 0; i < dataEquipItemList.Length; i++)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(equipmentItemPrefab.gameObject);

            dataEquipItemList[i] = obj.GetComponent<NGUIInvenEquipmentItem>();

            // Parent is set first so the local values are relative to cardPlace; the offset is
            // added last to shift the whole row.
            dataEquipItemList[i].transform.parent = cardPlace.transform;
            dataEquipItemList[i].transform.localPosition = new Vector3(i * 138f, 0, 0);
            dataEquipItemList[i].transform.localRotation = Quaternion.identity;
            dataEquipItemList[i].transform.localScale = new Vector3(1, 1, 1);
            dataEquipItemList[i].transform.localPosition += cardPositionOffset;

            NGUITools.AddChild(obj, MainController.dataMgr.LoadFXObj(cardEffect));
        }
    }

    /// <summary>
    /// Adjutant setup: fills the result panel at once, then makes one card per list entry, 158
    /// units apart, copying rotation and scale from the entry's listItem when it has one and using
    /// identity and unit scale otherwise. curItemData, dataList and reinforceAdjutantItemResult
    /// must be non-null.
    /// </summary>
    public void SetEquipItemInfo(NGUISelectAdjutantEquipData curItemData, OnReinforceAdjutantItemResult callback, List<NGUISelectAdjutantEquipData> dataList, int iMode, int iSel)
    {
        iCurMode = iMode;
        iEquipItemSuccess = iSel;
        currentSelectAdjutantData = curItemData;
        dataCount = dataList.Count;
        CallBack_Adjutant = callback;
        reinforceAdjutantItemResult.SetReinforceInfo(currentSelectAdjutantData.equipItem);

        if (dataCount > 0)
        {
            dataEquipAdjutantItemList = new NGUISelectAdjutantEquipItem[dataCount];

            for (int i = 0; i < dataCount; i++)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(equipmentAdjutantItemPrefab.gameObject);
                dataEquipAdjutantItemList[i] = obj.GetComponent<NGUISelectAdjutantEquipItem>();
                dataEquipAdjutantItemList[i].SetAdjutantEquipItem(dataList[i].equipItem, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
                dataEquipAdjutantItemList[i].CheckVisible(false);
                dataEquipAdjutantItemList[i].transform.parent = cardPlace.transform;
                dataEquipAdjutantItemList[i].transform.localPosition = new Vector3(i * 158, 0, 0);
                if (dataList[i].listItem != null)
                {
                    dataEquipAdjutantItemList[i].transform.localRotation = dataList[i].listItem.transform.localRotation;
                    dataEquipAdjutantItemList[i].transform.localScale = dataList[i].listItem.transform.localScale;
                }
                else
                {
                    dataEquipAdjutantItemList[i].transform.localRotation = new Quaternion(0, 0, 0, 1);
                    dataEquipAdjutantItemList[i].transform.localScale = new Vector3(1, 1, 1);
                }
                dataEquipAdjutantItemList[i].transform.localPosition += cardPositionOffset;

                NGUITools.AddChild(obj, MainController.dataMgr.LoadFXObj(cardEffect));
            }
        }
    }

    /// <summary>
    /// Inventory setup: keeps changedItemData for OnClickConfirm and the callback, fills the result
    /// panel and makes one card per entry. Each entry's itemObject must be non-null, as its
    /// rotation and scale are copied. iCurMode is left as it is.
    /// </summary>
    public void SetInfo(NGUIInvenEquipItemData curItemData, stItem changedItemData, float retioRegistered, OnReinforceResult callback, List<NGUIInvenEquipItemData> dataList)
    {
        currentEquipItemData = curItemData;
        changedItem = changedItemData;
        dataCount = dataList.Count;
        CallBack = callback;
        reinforceResult.SetReinforceInfo(currentEquipItemData.item);
        if (dataCount > 0)
        {
            dataEquipItemList = new NGUIInvenEquipmentItem[dataCount];

            for (int i = 0; i < dataCount; i++)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(equipmentItemPrefab.gameObject);
                dataEquipItemList[i] = obj.GetComponent<NGUIInvenEquipmentItem>();

                dataEquipItemList[i].SetItemData(dataList[i].item, false);

                dataEquipItemList[i].transform.parent = cardPlace.transform;
                dataEquipItemList[i].transform.localPosition = new Vector3(i * 158, 0, 0);
                dataEquipItemList[i].transform.localRotation = dataList[i].itemObject.transform.localRotation;
                dataEquipItemList[i].transform.localScale = dataList[i].itemObject.transform.localScale;
                dataEquipItemList[i].transform.localPosition += cardPositionOffset;

                NGUITools.AddChild(obj, MainController.dataMgr.LoadFXObj(cardEffect));
            }
        }
    }

    protected OnReinforceResult CallBack;
    public delegate void OnReinforceResult(NGUIInvenEquipItemData newData);

    /// <summary>
    /// Reached from the tweens set up in RunStart or RunAdjutantStart; setting bLoop hands control
    /// to Update's replay loop.
    /// </summary>
    public void OnFinished01_BGFadeIn()
    {
        bLoop = true;
        if (MainController.soundMgr != null)
        {
            MainController.soundMgr.PlaySoundInResource("FX/UI/Item_Upgrade1", 1f);
        }
    }

    public void OnFinished02_AnimEnd()
    {
        if (MainController.soundMgr != null)
        {
            MainController.soundMgr.PlaySoundInResource("FX/UI/Item_Upgrade3", 1f);
        }

        // The smith effect, and below the animated model, are hidden so the result panel takes
        // their place.
        smithEffect.SetActive(false);

        for (int i = 0; i < effect.Length; i++)
        {
            if (effect[i] != null)
            {
                // Front effects go under the UI root and back effects under cameraBack, both
                // placed at smithModelPlace's local position.
                GameObject effectObj = NGUITools.AddChild(NGUITools.GetUIRoot(smithModelPlace.transform).gameObject, MainController.dataMgr.LoadFXObj(effect[i]));
                effectObj.transform.localPosition = smithModelPlace.transform.localPosition;
            }
        }

        for (int i = 0; i < backEffect.Length; i++)
        {
            if (backEffect[i] != null)
            {
                GameObject backEffectObj = NGUITools.AddChild(cameraBack.gameObject, MainController.dataMgr.LoadFXObj(backEffect[i]));
                backEffectObj.transform.localPosition = smithModelPlace.transform.localPosition;
            }
        }

        smithAnimation.gameObject.SetActive(false);

        if (iCurMode == 0)
        {
            if (reinforceResult != null)
            {
                reinforceResult.gameObject.SetActive(true);
                TweenAlpha.Begin(reinforceResult.gameObject, 0f, 0f);
                UITweener tweenResult = TweenAlpha.Begin(reinforceResult.gameObject, 0.33f, 1f);
                tweenResult.method = UITweener.Method.easeInExpo;
            }
        }
        else
        {
            if (reinforceAdjutantItemResult != null)
            {
                reinforceAdjutantItemResult.ReinforceResult(iEquipItemSuccess);
                // A zero result also hides cameraBack, and with it the back effects just added
                // under it.
                if (iEquipItemSuccess == 0)
                {
                    reinforceAdjutantItemResult.gameObject.SetActive(true);

                    cameraBack.gameObject.SetActive(false);
                }
                else
                {
                    reinforceAdjutantItemResult.gameObject.SetActive(true);
                }

                // Same snap-then-fade as the background: alpha 0 at once, then 1 over 0.33 s.
                TweenAlpha.Begin(reinforceAdjutantItemResult.gameObject, 0f, 0f);
                UITweener tweenResult = TweenAlpha.Begin(reinforceAdjutantItemResult.gameObject, 0.33f, 1f);
                tweenResult.method = UITweener.Method.easeInExpo;

            }
        }

        resultButton.gameObject.SetActive(true);

        // Sent to this object and all its children so labels on the panels just activated refresh
        // their text; DontRequireReceiver avoids an error when nothing handles it.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    protected OnReinforceAdjutantItemResult CallBack_Adjutant;
    public delegate void OnReinforceAdjutantItemResult(NGUISelectAdjutantEquipData newData);
    /// <summary>
    /// In mode 0 the five stats from changedItem are written into the current item's data before
    /// the callback, so any holder of that object sees the new values. SetInfo or SetEquipItemInfo
    /// must have run for the matching mode.
    /// </summary>
    public void OnClickConfirm()
    {
        if (iCurMode == 0)
        {
            currentEquipItemData.item.nRefine = changedItem.nRefine;
            currentEquipItemData.item.fExp = changedItem.fExp;
            currentEquipItemData.item.nAttack = changedItem.nAttack;
            currentEquipItemData.item.nDefence = changedItem.nDefence;
            currentEquipItemData.item.nHP = changedItem.nHP;

            if (CallBack != null)
            {
                CallBack(currentEquipItemData);
            }
        }
        else
        {
            if (CallBack_Adjutant != null)
            {
                CallBack_Adjutant(currentSelectAdjutantData);
            }
        }
    }
}

/// <summary>
/// Gives the object's renderer a private material copy with renderQueue applied, rebuilt every
/// frame so later changes to renderQueue take effect.
/// </summary>
public class NGUIRenderQueueSetter : MonoBehaviour
{
    /// <summary>
    /// 3000 is Unity's Transparent queue; larger values draw later.
    /// </summary>
    public int renderQueue = 3000;
    Material newMaterial;

    void Start()
    {
        // 렌더러 또는 파티클시스템 가져옴
        Renderer currentRender = renderer;
        // Falls back to the ParticleSystem's renderer when the renderer shortcut finds none; with
        // neither, nothing changes.
        if (currentRender == null)
        {
            ParticleSystem particleSystem = GetComponent<ParticleSystem>();

            if (particleSystem != null)
            {
                currentRender = particleSystem.renderer;
            }
        }

        if (currentRender != null)
        {
            // Copying the shared material keeps the queue change off the asset other renderers
            // use; this component owns the copy.
            newMaterial = new Material(currentRender.sharedMaterial);
            // Change it's rendering order
            newMaterial.renderQueue = renderQueue;
            currentRender.material = newMaterial;
        }
    }
    void Update()
    {
        // 렌더러 또는 파티클시스템 가져옴
        Renderer currentRender = renderer;
        if (currentRender == null)
        {
            ParticleSystem particleSystem = GetComponent<ParticleSystem>();

            if (particleSystem != null)
            {
                currentRender = particleSystem.renderer;
            }
        }

        if (currentRender != null)
        {
            // After the first assignment sharedMaterial is the previous copy, so the new copy is
            // taken before the old one is destroyed; the reverse order would copy a destroyed
            // material. A new Material is made every frame.
            Material oldMaterial = newMaterial;
            newMaterial = new Material(currentRender.sharedMaterial);
            // Change it's rendering order
            newMaterial.renderQueue = renderQueue;
            currentRender.material = newMaterial;
            if (oldMaterial != null)
            {
                Destroy(oldMaterial);
            }
        }
    }

    void OnDestroy()
    {
        // Destroys the last copy, which no other code here frees.
        if (newMaterial != null)
        {
            Destroy(newMaterial);
        }
    }
}
