/*
 * Shows the result of a draw of adjutant equip items. SetResult builds one or several item views
 * under resultPlace, scales each in from 0.75 to full size and attaches effect prefabs loaded
 * through MainController.dataMgr. The single-item overload puts back effects in fxPanel at an
 * offset derived from itemScale, which Awake computes from fxCamera. The multi-item overload lays
 * the cards out with cardGrid and parents one effect to each card. The close callback passed to
 * SetResult decides what OnClickClose does, so SetResult is expected to run before the close
 * button is used.
 */
using System.Collections;

using UnityEngine;

public class NGUIGotchaAdjutantItemResult : MonoBehaviour
{
    public Camera fxCamera;
    public Camera uiCamera;
    public GameObject selectAdjutantItemPrefab;
    public UIWidget resultPlace;
    public UIPanel fxPanel;
    public string[] frontEffectName;
    public string[] backEffectName;
    public string multiResultEffectName;

    public delegate void OnClickCloseAdjutantResult();
    protected OnClickCloseAdjutantResult delegateOnClickCloseAdjutantResult;
    protected NGUISelectAdjutantEquipItem m_SelectAdjutantItem;

    /// <summary>
    /// Ratio returned by NGUIGameUtils.RecalcCameraSize for fxCamera and set in Awake; SetResult
    /// uses it to offset back effects, so it stays 1 until Awake has run.
    /// </summary>
    private float itemScale = 1.0f;

    public UIGrid cardGrid;

	// Use this for initialization
	void Awake ()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        itemScale = NGUIGameUtils.RecalcCameraSize(fxCamera);

        // With no data manager present, Awake makes its own DataManager as a child named
        // TEST_DATAMANAGER, registers it in MainController.dataMgr, reads the tables and shows UID
        // 200510 with no close callback, so closing then destroys this object.
        if (MainController.dataMgr == null)
        {
            GameObject dataManager = new GameObject();
            dataManager.name = "TEST_DATAMANAGER";
            dataManager.transform.parent = transform;

            DataManager comp = dataManager.AddComponent<DataManager>();
            MainController.dataMgr = comp;
            comp.ReadTablesFromBundleOrLocal(false);

            SetResult(200510, null);
        }
	}

    public void SetResult(int iResultAdjutantUID, OnClickCloseAdjutantResult onClickCloseAdjutantResult)
    {
        // Stored for OnClickClose; passing null makes closing destroy this object instead of
        // calling back.
        delegateOnClickCloseAdjutantResult = onClickCloseAdjutantResult;
        GameObject effect = null;

        NGUISelectAdjutantEquipItem obj = NGUITools.AddChild(resultPlace.gameObject, selectAdjutantItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>() as NGUISelectAdjutantEquipItem;
        m_SelectAdjutantItem = obj;

        stAdjutantEquipItem equip = new stAdjutantEquipItem();
        equip.ukiACUID = iResultAdjutantUID;
        equip.Amount = 1;

        obj.SetAdjutantEquipItem(equip, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null);

        // The zero-length tween snaps the scale to 0.75, so the next tween grows it back to 1 over
        // 1.5 seconds with an easeOutBack overshoot.
        TweenScale tween = TweenScale.Begin(obj.gameObject, 0f, new Vector3(0.75f, 0.75f, 0.75f));
        TweenScale tween1 = TweenScale.Begin(obj.gameObject, 1.5f, new Vector3(1f, 1f, 1f));
        tween1.method = UITweener.Method.easeOutBack;

        // Each name in backEffectName that loads gives its own instance, and names that fail to
        // load are skipped; effect ends up holding the last instance made.
        for (int i = 0; i < backEffectName.Length; i++)
        {
            GameObject bundle = MainController.dataMgr.LoadFXObj(backEffectName[i]);
            if (bundle != null)
            {
                effect = (GameObject)Instantiate(bundle);
                effect.transform.parent = fxPanel.transform;
                effect.layer = fxCamera.gameObject.layer;

                NGUITools.SetChildLayer(effect.transform, fxCamera.gameObject.layer);

                // BACK sorting against the item's m_kTransform keeps these particles behind the
                // item's widgets.
                NGUIRenderQueueModifier modifier = effect.AddComponent<NGUIRenderQueueModifier>();
                modifier.m_target = m_SelectAdjutantItem.m_kTransform;
                modifier.m_type = NGUIRenderQueueModifier.RenderType.BACK;

                if (effect != null)
                {
                    // The offset is the item position times (itemScale - 1). At localPosition
                    // (100, 0, 0) and itemScale 1.5 it is (150, 0, 0) - (100, 0, 0) = (50, 0, 0),
                    // and every back effect gets this same offset.
                    Vector3 uiFrontPos = m_SelectAdjutantItem.transform.localPosition;
                    Vector3 fxBackPos_temp = uiFrontPos * itemScale;
                    Vector3 fxBackPos = fxBackPos_temp - uiFrontPos;
                    effect.transform.localPosition = fxBackPos;
                }
            }
        }
    }

    public void SetResult(ArrayList iArrayResultAdjutantUID, OnClickCloseAdjutantResult onClickCloseAdjutantResult)
    {
        delegateOnClickCloseAdjutantResult = onClickCloseAdjutantResult;
        GameObject[] effect = new GameObject[iArrayResultAdjutantUID.Count];

        NGUISelectAdjutantEquipItem[] arrayAdjutantCard = new NGUISelectAdjutantEquipItem[iArrayResultAdjutantUID.Count];
        stAdjutantEquipItem[] arrayEquip = new stAdjutantEquipItem[iArrayResultAdjutantUID.Count];

        for (int i = 0; i < iArrayResultAdjutantUID.Count; i++)
        {
            arrayAdjutantCard[i] = NGUITools.AddChild(resultPlace.gameObject,
                                            selectAdjutantItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();

            arrayEquip[i] = new stAdjutantEquipItem();
            // Each entry must be a boxed int; any other type throws InvalidCastException at this
            // cast.
            arrayEquip[i].ukiACUID = (int)iArrayResultAdjutantUID[i];
            arrayEquip[i].Amount = 1;
            arrayAdjutantCard[i].SetAdjutantEquipItem(arrayEquip[i], NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null);

            TweenScale tween = TweenScale.Begin(arrayAdjutantCard[i].gameObject, 0f, new Vector3(0.75f, 0.75f, 0.75f));
            TweenScale tween1 = TweenScale.Begin(arrayAdjutantCard[i].gameObject, 1.5f, new Vector3(1f, 1f, 1f));
            tween1.method = UITweener.Method.easeOutBack;
        }

        // Layout runs once, after every card exists, so the grid spaces all cards together; the
        // effects added below are parented to the cards and move with them.
        cardGrid.Reposition();

        for (int i = 0; i < iArrayResultAdjutantUID.Count; i++)
        {
            // The same multiResultEffectName is loaded once per card; a card whose load fails
            // simply has no effect.
            GameObject bundle = MainController.dataMgr.LoadFXObj(multiResultEffectName);
            if (bundle != null)
            {
                effect[i] = (GameObject)Instantiate(bundle);
                effect[i].transform.parent = arrayAdjutantCard[i].m_kTransform.transform;
                effect[i].transform.localPosition = Vector3.zero;
                // The effect is enlarged to 360 in local units and its particles rescaled by 0.825
                // through ScaleParticles, while the modifier sorts it 100 render queue steps in
                // front of the card's AdjutantItemTexture.
                effect[i].transform.localScale = new Vector3(360, 360, 360);

                NGUIRenderQueueModifier modifier = effect[i].AddComponent<NGUIRenderQueueModifier>();
                modifier.m_target = arrayAdjutantCard[i].AdjutantItemTexture;
                modifier.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
                modifier.m_addQueueCount = 100;

                ScaleParticles scaleParticles = effect[i].AddComponent<ScaleParticles>();
                scaleParticles.UpdateScale(0.825f);
            }
        }
    }

    public void OnClickClose()
    {
        // A caller that passed a callback handles the closing itself; without one the result view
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
}
