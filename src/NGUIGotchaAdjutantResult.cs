/*
 * Shows one or several adjutant cards won from a draw. Each card is built from adjutantCardPrefab
 * under resultPlace, scaled in from 0.75 and topped with a grade-dependent effect from
 * frontEffects. Both SetResult overloads follow the same path: they create and fill the cards,
 * start their tweens, attach effects under each card's front texture, call cardGrid.Reposition,
 * and then offset each effect by the laid-out card position and itemScale. Awake must run first so
 * that itemScale comes from fxCamera. The stored close callback decides whether OnClickClose calls
 * back or destroys this object.
 */
using System.Collections;

using UnityEngine;

public class NGUIGotchaAdjutantResult : MonoBehaviour
{
    public Camera fxCamera;
    public GameObject adjutantCardPrefab;
    public UIWidget resultPlace;
    public UIButton closeButton;
    public string[] frontEffects;

    public UIPanel uiRootPanel;
    public UIPanel uiFXPanel;
    public UIPanel uiFrontPanel;

    public Camera uiFrontCamera;

    public delegate void OnClickCloseAdjutantResult();
    protected OnClickCloseAdjutantResult delegateOnClickCloseAdjutantResult;
    /// <summary>
    /// Set only by the single-card overload, so EnableButton never reaches cards made by the
    /// multi-card overload.
    /// </summary>
    protected NGUIAdjutantCardNew m_SelectAdjutantCard;

    private float itemScale = 1.0f;

    public UIGrid cardGrid;

	// Use this for initialization
	void Awake ()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        itemScale = NGUIGameUtils.RecalcCameraSize(fxCamera);
	}

    public void SetResult(stAdjutant iResultAdjutant, OnClickCloseAdjutantResult onClickCloseAdjutantResult = null)
    {
        delegateOnClickCloseAdjutantResult = onClickCloseAdjutantResult;
        // The close button is shown only when a close callback is given.
        NGUITools.SetActive(closeButton.gameObject, onClickCloseAdjutantResult != null && true);
        GameObject effect = null;

        NGUIAdjutantCardNew obj = NGUITools.AddChild(resultPlace.gameObject, adjutantCardPrefab).GetComponent<NGUIAdjutantCardNew>() as NGUIAdjutantCardNew;
        m_SelectAdjutantCard = obj;

        obj.SetInfo(iResultAdjutant, true, false);        
        obj.SetDepth(200);
        obj.SetUIRoot(uiFrontPanel.gameObject);

        // The zero-length tween snaps the scale to 0.75, so the next tween grows it to 1 over 1.5
        // seconds with an easeOutBack overshoot.
        TweenScale tween = TweenScale.Begin(obj.gameObject, 0f, new Vector3(0.75f, 0.75f, 0.75f));
        TweenScale tween1 = TweenScale.Begin(obj.gameObject, 1.5f, new Vector3(1f, 1f, 1f));
        tween1.method = UITweener.Method.easeOutBack;

        if(frontEffects != null)
        {
            int effectIndex = 0;

            stAdjutantData stAdjData;
            DataManager.GetAdjutantData(iResultAdjutant.strDefaultKey, out stAdjData);

            // Grades map to effect slots as UR 0, LR 1, SSR 2, and SR and R both 3; a grade
            // matching none of these keeps slot 0.
            if (stAdjData.grade == DataManager.UR)
                effectIndex = 0;

            else if (stAdjData.grade == DataManager.LR)
                effectIndex = 1;

            else if (stAdjData.grade == DataManager.SSR)
                effectIndex = 2;

            else if (stAdjData.grade == DataManager.SR)
                effectIndex = 3;

            else if (stAdjData.grade == DataManager.R)
                effectIndex = 3;

            if (frontEffects != null)
            {
                // The slot is clamped to the last effect name. With two names, an SSR card (slot
                // 2) uses index 1. An empty array gives -1, and then no effect is made.
                if (effectIndex >= frontEffects.Length)
                    effectIndex = frontEffects.Length - 1;

                if (effectIndex >= 0)
                {
                    DataManager.DebugLog("frontEffects[effectIndex] : " + frontEffects[effectIndex]);

                    GameObject bundle = MainController.dataMgr.LoadFXObj(frontEffects[effectIndex]);
                    if (bundle != null)
                    {
                        effect = (GameObject)Instantiate(bundle);
                        // The effect is parented under the card's front texture and moved,
                        // children included, to fxCamera's layer so that fxCamera renders it; its
                        // render queue is placed in FRONT of the card's frontWidget.
                        effect.transform.parent = obj.nguiWidget.frontTexture.transform;
                        effect.layer = fxCamera.gameObject.layer;

                        NGUITools.SetChildLayer(effect.transform, fxCamera.gameObject.layer);

                        NGUIRenderQueueModifier modifier = effect.AddComponent<NGUIRenderQueueModifier>();
                        modifier.m_target = obj.nguiWidget.frontWidget;
                        modifier.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
                    }
                }
            }
        }

        // Repositioning before reading obj.transform.localPosition below makes the offset use the
        // card's laid-out position.
        cardGrid.Reposition();

        if (effect != null)
        {
            // The offset is the card position times (itemScale - 1). For example, a card at (0,
            // -40, 0) with itemScale 1.25 gives (0, -50, 0) - (0, -40, 0) = (0, -10, 0).
            Vector3 uiFrontPos = obj.transform.localPosition;
            Vector3 fxBackPos_temp = uiFrontPos * itemScale;
            Vector3 fxBackPos = fxBackPos_temp - uiFrontPos;
            effect.transform.localPosition = fxBackPos;
        }

        // uiFrontCamera sits one step above fxCamera in depth, so it draws afterwards and the
        // front UI covers the effects.
        fxCamera.depth = 11.1f;
        uiFrontCamera.depth = 11.2f;
    }

    public void SetResult(ArrayList iArrayResultAdjutant, OnClickCloseAdjutantResult onClickCloseAdjutantResult)
    {
        delegateOnClickCloseAdjutantResult = onClickCloseAdjutantResult;
        // Unlike the single overload, this one always shows the close button, even when the
        // callback is null.
        NGUITools.SetActive(closeButton.gameObject, true);
        GameObject[] effect = new GameObject[iArrayResultAdjutant.Count];

        NGUIAdjutantCardNew[] arrayAdjutantCard = new NGUIAdjutantCardNew[iArrayResultAdjutant.Count];

        for(int i = 0; i < iArrayResultAdjutant.Count; i++)
        {
            arrayAdjutantCard[i] = NGUITools.AddChild(resultPlace.gameObject, 
                                            adjutantCardPrefab).GetComponent<NGUIAdjutantCardNew>();

            // Each entry must be a boxed stAdjutant; the cast throws otherwise.
            stAdjutant obj = (stAdjutant) iArrayResultAdjutant[i];
            arrayAdjutantCard[i].SetInfo(obj, true, false);            
            arrayAdjutantCard[i].SetDepth(200);
            arrayAdjutantCard[i].SetUIRoot(uiFrontPanel.gameObject);

            TweenScale tween = TweenScale.Begin(arrayAdjutantCard[i].gameObject, 0f, new Vector3(0.75f, 0.75f, 0.75f));
            TweenScale tween1 = TweenScale.Begin(arrayAdjutantCard[i].gameObject, 1.5f, new Vector3(1f, 1f, 1f));
            tween1.method = UITweener.Method.easeOutBack;

            if (frontEffects != null)
            {
                int effectIndex = 0;

                stAdjutantData stAdjData;
                DataManager.GetAdjutantData(obj.strDefaultKey, out stAdjData);

                // This uses the same grade-to-slot mapping as the single overload.
                if (stAdjData.grade == DataManager.UR)
                    effectIndex = 0;

                else if (stAdjData.grade == DataManager.LR)
                    effectIndex = 1;

                else if (stAdjData.grade == DataManager.SSR)
                    effectIndex = 2;

                else if (stAdjData.grade == DataManager.SR)
                    effectIndex = 3;

                else if (stAdjData.grade == DataManager.R)
                    effectIndex = 3;

                // As in the single overload, an empty frontEffects or a failed load gives no effect.
                if (effectIndex >= frontEffects.Length)
                    effectIndex = frontEffects.Length - 1;
                if (effectIndex < 0)
                    continue;

                GameObject bundle = MainController.dataMgr.LoadFXObj(frontEffects[effectIndex]);
                if (bundle == null)
                    continue;

                effect[i] = (GameObject)Instantiate(bundle);
                effect[i].transform.parent = arrayAdjutantCard[i].nguiWidget.frontTexture.transform;
                effect[i].layer = fxCamera.gameObject.layer;
                
                NGUITools.SetChildLayer(effect[i].transform, fxCamera.gameObject.layer);

                NGUIRenderQueueModifier modifier = effect[i].AddComponent<NGUIRenderQueueModifier>();
                modifier.m_target = arrayAdjutantCard[i].nguiWidget.frontWidget;
                modifier.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
            }
        }

        // Layout runs once, after all cards and effects exist, so the next loop reads the final
        // card positions.
        cardGrid.Reposition();

        // effect[i] stays null for a card without an effect.
        for(int i = 0; i < arrayAdjutantCard.Length; i++)
        {
            if (effect[i] == null)
                continue;
            // This is the same (itemScale - 1) offset as in the single overload, computed for each
            // card from its own grid position.
            Vector3 uiFrontPos = arrayAdjutantCard[i].transform.localPosition;
            Vector3 fxBackPos_temp = uiFrontPos * itemScale;
            Vector3 fxBackPos = fxBackPos_temp - uiFrontPos;
            effect[i].transform.localPosition = fxBackPos;
        }

        fxCamera.depth = 11.1f;
        uiFrontCamera.depth = 11.2f;
    }

    public void OnClickClose()
    {
        // A caller that passed a callback handles the closing itself; otherwise this object
        // destroys itself.
        if (delegateOnClickCloseAdjutantResult != null)
        {
            delegateOnClickCloseAdjutantResult();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void EnableButton(bool bEnable)
    {
        // This does nothing until the single-card overload of SetResult has created a card.
        if(m_SelectAdjutantCard != null)
        {
            m_SelectAdjutantCard.activeButtons = bEnable;
        }
    }
}
