using UnityEngine;

// 장교 보여주기
public class NGUIInvenAdjutantItem : MonoBehaviour
{
	public UITexture adjutantTexture;
	public UITexture woundtexture;
	public UILabel adjutantNameLabel;
	public UILabel startLabel;

	public UIEventListener.VoidDelegate onClickItem;

	protected stAdjutant myAdjutant;
	protected stAdjutantData myAdjutantData;

	void Awake()
	{
		BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
	}

	
	/// <summary>
	/// 장교 유닛 설정
	/// </summary>
	/// <param name="adjutant">Adjutant.</param>
	public void SetAdjutant(stAdjutant adjutant)
	{
		this.myAdjutant = adjutant;

		// 장교 데이타 얻기.
		if (!DataManager.GetAdjutantData(this.myAdjutant.strDefaultKey, out myAdjutantData))
		{
			DataManager.DebugLog("<color=lime>Can't find adjutant : " + this.myAdjutant.strDefaultKey + "</color>");
			return;
		}

		// 얼굴 텍스쳐 설정.
		adjutantTexture.mainTexture = MainController.dataMgr.LoadFaceImages( myAdjutantData.icon );

        // 장교 이름 설정.
		adjutantNameLabel.text = DataManager.TEXT(myAdjutantData.name);

        // 등급 표시(별로 표시).
        string grade_Star = string.Empty;
        // One star per grade level, so grade_code 3 gives three stars and 0 or less gives none.
        for (int j = 0; j < myAdjutantData.grade; j++)
        {
        	grade_Star += DataManager.TEXT("★");
        }
        startLabel.text = grade_Star;

		// The texture is shown when IsWound() is true and hidden when it is false.
		this.woundtexture.gameObject.SetActive(this.myAdjutant.IsWound());
	}

	public stAdjutant GetAdjutant()
	{
		return this.myAdjutant;
	}

	/// <summary>
	/// 장교 슬롯을 누를 때.
	/// </summary>
	public void OnClick()
	{
        if ( onClickItem != null ) onClickItem( this.gameObject );
	}
    
    // 강화에 들어감
    public void OnClickReinforce(GameObject obj)
    {
        this.SendMessageUpwards("OnClickAdjutantEquipmentReinforce");
    }
}
