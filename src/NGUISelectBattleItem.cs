/*
 * Holds one battle-mode entry and shows it as a list cell. SelectBattleItemData carries the texts,
 * image path, wave requirement, index and an enter callback. NGUISelectBattleItem.SetInfo fills
 * the labels and image and picks one of three lock looks from the requirement. OnClickEnter
 * reports the stored index through the data's callback.
 */
using UnityEngine;

public class SelectBattleItemData 
{
	public string Title;
	public string Desc;
	public string DataTextKey;
	public string ImagePath;
	
	/// <summary>
	/// -1 means locked with the lock image; a positive value above the user's nBattlePointSum means
	/// dimmed; any other value means open.
	/// </summary>
	public int needScenarioWave;

    /// <summary>
    /// SetInfo skips data whose nIndex equals the current one, so rows need distinct indexes.
    /// </summary>
    public int nIndex = -1;

	// The battle mode table's layout columns the list is built from: the common row it shares,
	// its parent row, the icon shown and its alternate, and the left and right caption numbers.
	public int commonData;
	public int itemParent;
	public int nIconControl;
	public int nIconChange_0;
	public int txt_L;
	public int txt_R;

    public delegate void OnClickEnter(int nIndex);
    public OnClickEnter eventOnClickEnter;
    public OnClickEnter cbEnter { get { return eventOnClickEnter; } set { eventOnClickEnter = value; } }
}

public class NGUISelectBattleItem : BaseListItem 
{
	public UITexture        stageImage;
	public UILabel			titleLabel;
	public UILabel          descLabel;
	public UILabel			needWaveLabelTitle;
	public UILabel			needWaveLabelCount;
	public UITexture		BlackBG;
	public UIButton			Enter;
	public UITexture		LockImage;
	
    protected SelectBattleItemData data;
		
	private void Awake()
	{
		BroadcastMessage( "OnLocalize" , SendMessageOptions.DontRequireReceiver );
	}

	public void SetInfo( SelectBattleItemData data )
	{
        if (null != this.data)
        {
            if (this.data.nIndex == data.nIndex)
            {
                return;
            }
        }

        this.data = data;
		
		// stage image 
		stageImage.mainTexture = Resources.Load(this.data.ImagePath) as Texture2D;
		
		titleLabel.text = DataManager.TEXT(this.data.Title);

		descLabel.text = DataManager.TEXT(this.data.Desc);

		needWaveLabelTitle.text = DataManager.TEXT(this.data.DataTextKey);

		// The requirement caption is filled in every state, including -1.
		needWaveLabelCount.text = string.Format(DataManager.TEXT("AdjutantWaveLocking"), data.needScenarioWave);;
		
		// For example, a requirement of 30 stays dimmed at a sum of 25, but opens at a sum of 30
		// because the comparison is strictly greater.
		if (data.needScenarioWave == -1)
        {
            if (null != LockImage)
            {
                NGUITools.SetActive(LockImage.gameObject, true);
            }
            if (null != BlackBG)
            {
                NGUITools.SetActive(BlackBG.gameObject, false);
            }

			if (null != Enter)
			{
			// Disabling both the button and its collider blocks clicks, and SetState with true
			// switches to the disabled look at once.
			Enter.enabled = false;
			Enter.collider.enabled = false;
			Enter.SetState(UIButtonColor.State.Disabled, true);
				
			}
		}
		else if (data.needScenarioWave > 0 && 
        data.needScenarioWave > DataManager.MY_USER_DATA.nBattlePointSum)
		{
            if (null != LockImage)
            {
                NGUITools.SetActive(LockImage.gameObject, false);
            }
            if (null != BlackBG)
            {
                NGUITools.SetActive(BlackBG.gameObject, true);
            }
			
			if (null != Enter)
			{
			Enter.enabled = false;
			Enter.collider.enabled = false;
			Enter.SetState(UIButtonColor.State.Disabled, true);
			}
		}
		else
		{
			if (null != LockImage)
			{
				NGUITools.SetActive(LockImage.gameObject, false);
			}
			if (null != BlackBG)
			{
				NGUITools.SetActive(BlackBG.gameObject, false);
			}

			if (null != Enter)
			{
			Enter.enabled = true;
			Enter.collider.enabled = true;
			Enter.SetState(UIButtonColor.State.Normal, true);
			}
		}
		

	}
	
	
	public override void OnSetItemData( int index , object data )
	{
		base.OnSetItemData( index , data );

		SetInfo((SelectBattleItemData)data);
	}
	
	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	/// <summary>
	/// Does nothing without data or a callback.
	/// </summary>
	public void OnClickEnter()
	{
		if (null != data)
			{
            if (null != data.eventOnClickEnter)
            {
                data.eventOnClickEnter(data.nIndex);
			}
		}
	}

}
