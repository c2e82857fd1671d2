/*
 * Shows one flag in the creation popup's list. OnSetItemData receives an NGUIGuildCreateData,
 * keeps it and loads its image, and OnClickFlag hands the stored data back to its callback.
 */
using UnityEngine;

public class NGUIGuildCreateFlagListItem : BaseListItem
{
    public UITexture flagTexture;

    NGUIGuildCreateData mData;
    
    
    // Use this for initialization
    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
    
    // Use this for initialization
    void Start()
    {
        
    }
    
    void SetFlagInfo(NGUIGuildCreateData data)
    {
        // Stored before the texture check, so clicks still report the flag when no texture is
        // assigned.
        mData = data;
        
        if (flagTexture == null)
        {
            return;
        }
        
        if (MainController.Instance != null)
        {
            flagTexture.mainTexture = MainController.dataMgr.LoadGuildImages(data.data.field_list);
        }       
    }
    
    public override void OnSetItemData(int index, object data)
    {
        base.OnSetItemData(index, data);
        
        // A non-null object of another type throws InvalidCastException here; a null object is
        // skipped.
        NGUIGuildCreateData itemData = (NGUIGuildCreateData)data;
        
        if (itemData != null)
        {
            SetFlagInfo(itemData);
        }
    }
    
    public override void OnStopedList()
    {
        base.OnStopedList();
    }

    #region button click functions...
    public void OnClickFlag()
    {
        if (mData != null && mData.OnClickFlagCallback != null)
        {
            mData.OnClickFlagCallback(mData);
        }
    }
    #endregion
}
