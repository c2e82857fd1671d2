/*
 * Draws one adjutant equipment inventory slot and reports clicks by slot index. Init picks the
 * background and frame textures by the item's grade, loads the icon, and shows the equip button
 * only when the slot is empty. RegistCallback must be called before OnClickSlot does anything, and
 * ActiveEquipBtn and ActiveLock toggle the overlays afterwards.
 */
using UnityEngine;

public class NGUIAdjutantItemSlot : MonoBehaviour {

    public UITexture textureBG;
	public UITexture textureFrame;
	public UITexture textureItem;
	public UITexture textureEquipBtn;
    public UITexture textureLock;
	public OnClickAdjutantItemSlot onClickAdjutantItemSlot = null;
    /// <summary>
    /// Receives the index passed to Init, so one handler can serve many slots.
    /// </summary>
    public delegate void OnClickAdjutantItemSlot(int slotIndex);

    protected stAdjutantEquipItem m_stAdjutantInfo;
	protected int m_nSlotIndex;

    void Awake()
    {
        // Both overlays start hidden; Init and the Active methods turn them on.
        NGUITools.SetActive(textureEquipBtn.gameObject, false);
        NGUITools.SetActive(textureLock.gameObject, false);
    }

	public stAdjutantEquipItem GetEquipItem()
	{
		return m_stAdjutantInfo;
	}

	public void Init(stAdjutantEquipItem _sTmpAdjutantInfo, int _nSlotIndex)
	{
        m_stAdjutantInfo = _sTmpAdjutantInfo;
		m_nSlotIndex = _nSlotIndex;
		// The D-grade images are the default, kept for an unmatched grade or an item whose
		// definition isn't found.
		string strBottomImageName = "UI_Inven_D";
		string strFrameImageName = "UI_Gems_Frame_D";
		
		if(m_stAdjutantInfo != null)
		{
            stAdjutantItem _stAdjutantItemInfo;
            if (DataManager.GetAdjutantItem(_sTmpAdjutantInfo.id, out _stAdjutantItemInfo))
            {
                // RT_S and RT_SS share the S images.
                if (_stAdjutantItemInfo.grade_default == DataManager.RT_S || _stAdjutantItemInfo.grade_default == DataManager.RT_SS)
                {
                    strBottomImageName = "UI_Inven_S";
                    strFrameImageName = "UI_Gems_Frame_S";
                }
                else if (_stAdjutantItemInfo.grade_default == DataManager.RT_A)
                {
                    strBottomImageName = "UI_Inven_A";
                    strFrameImageName = "UI_Gems_Frame_A";
                }
                else if (_stAdjutantItemInfo.grade_default == DataManager.RT_B)
                {
                    strBottomImageName = "UI_Inven_B";
                    strFrameImageName = "UI_Gems_Frame_B";
                }
                else if (_stAdjutantItemInfo.grade_default == DataManager.RT_C)
                {
                    strBottomImageName = "UI_Inven_C";
                    strFrameImageName = "UI_Gems_Frame_C";
                }
                else if (_stAdjutantItemInfo.grade_default == DataManager.RT_D)
                {
                    strBottomImageName = "UI_Inven_D";
                    strFrameImageName = "UI_Gems_Frame_D";
                }

                // The icon is set only when the definition is found; otherwise the item texture
                // keeps what it had.
                textureItem.mainTexture = MainController.dataMgr.LoadItemImages(_stAdjutantItemInfo.iconName);
            }


            
            NGUITools.SetActive(textureEquipBtn.gameObject, false);
        }
        else
        {
            // An empty slot clears the icon and shows the equip button with the lock hidden; it
            // still gets the D-grade background below.
            textureItem.mainTexture = null;
            NGUITools.SetActive(textureEquipBtn.gameObject, true);
            NGUITools.SetActive(textureLock.gameObject, false);
        }

		textureBG.mainTexture = MainController.dataMgr.LoadItemImages(strBottomImageName);
		textureFrame.mainTexture = MainController.dataMgr.LoadItemImages(strFrameImageName);
		// Sets a border of 30 on every side of the frame texture.
		textureFrame.border = new Vector4(30.0f, 30.0f,30.0f, 30.0f);
	}

	public void RegistCallback(OnClickAdjutantItemSlot _callback)
	{
		onClickAdjutantItemSlot = _callback;
	}

	public void OnClickSlot()
	{
		DataManager.DebugLog("OnClickSlot");
		// Without a registered callback the click is only logged.
		if(onClickAdjutantItemSlot != null)
        {
            onClickAdjutantItemSlot(m_nSlotIndex);
        }
	}

    public void ActiveEquipBtn(bool isBoolen)
	{
        if(textureEquipBtn == null)
        {
            return;
        }
		// Showing or hiding the equip button also hides the lock.
		NGUITools.SetActive(textureEquipBtn.gameObject, isBoolen);
        NGUITools.SetActive(textureLock.gameObject, false);
	}

    public void ActiveLock(bool isBoolen)
    {
        if (textureLock == null)
        {
            return;
        }
        // Returns early above if no lock texture is assigned.
        NGUITools.SetActive(textureLock.gameObject, isBoolen);
    }
}
