/*
 * Fills an adjutant card from a held record. SetInfo looks up the static data by key, then sets
 * the name, job, level and stat labels. It also picks a background material by grade, turns on as
 * many rarity renderers as the grade, and loads the face texture.
 */
using UnityEngine;

public class UIAdjutantCard : UIWindow
{
    #region BodyIndex, FaceIndex, LabelIndex
    private const int BODY_BACKGROUND       = 0;
    private const int BODY_NAME             = 1;
    private const int BODY_LIMIT            = 2;
    private const int BODY_FACE             = 3;
    private const int BODY_RARITY           = 4;
    private const int BODY_LDS              = 5;
    private const int BODY_STR              = 6;

    private const int LABEL_NAME            = 0;
    private const int LABEL_JOB             = 3;
    private const int LABEL_LIMIT           = 4;
    private const int LABEL_LDS             = 5;
    private const int LABEL_STR             = 6;
    private const int LABEL_INT             = 7;
    private const int LABEL_POL             = 8;
    private const int LABEL_LEVEL           = 9;
    #endregion
    
    private stAdjutant _adjutantData;
	
    public UIAdjutantCard() { }
	
	public override void Awake()
    {
        nUIType = 9;
    }

    private void Start()
    {
        UpdateLanguage();
    }
    
    public stAdjutant GetAdjutant()
    {
        return _adjutantData;
    }
    
    public void SetInfo(stAdjutant info)
    {
        _adjutantData = info;
        
        stAdjutantData adjData;
        // After a failed lookup the card keeps what it showed before, but GetAdjutant already
        // returns the new record.
        if (!DataManager.GetAdjutantData(_adjutantData.strDefaultKey, out adjData))
        {
            DataManager.DebugLog("<color=lime>Can't find adjutant : " + _adjutantData.strDefaultKey + "</color>");
            return;
        }
     
        SetText(DataManager.TEXT(adjData.name), LABEL_NAME);
        
        // Any grade other than the four matched ones keeps the CardD background.
        string faceName = "CardD";
        if (adjData.grade == DataManager.Common)
        {
            faceName = "CardD";
        }
        else if (adjData.grade == DataManager.Rare)
        {
            faceName = "CardC";
        }
        else if (adjData.grade == DataManager.SRare)
        {
            faceName = "CardB";
        }
        else if (adjData.grade == DataManager.SSRare)
        {
            faceName = "CardA";
        }

        objBG[BODY_BACKGROUND].renderer.material = Resources.Load("Images/UI/" + faceName, typeof(Material)) as Material;
        
        // Rarity slots start at BODY_RARITY. For grade 3, this loop enables objBG[4..6] and the
        // next loop disables objBG[7..9].
        for (int i = 0; i < adjData.grade; i++)
        {
            objBG[BODY_RARITY + i].renderer.enabled = true;
        }
        
        for (int i = adjData.grade; i < 6; i++)
        {
            objBG[BODY_RARITY + i].renderer.enabled = false;
        }

        // The English job word is the key passed to DataManager.TEXT. Any JobClass other than the
        // assassin and archer defines shows Warrior.
        string strJOB = "Warrior";

        if (adjData.JobClass == DataManager.GetStringDefine("CL_ASSASSIN"))
        {
            strJOB = "Assassin";
        }
        else if (adjData.JobClass == DataManager.GetStringDefine("CL_ARCHER"))
        {
            strJOB = "Archer";
        }

        // These calls pass the label slots through the LABEL_ constants
        // above.
        SetText(DataManager.TEXT(strJOB), LABEL_JOB);

        int tmpMaxLv = 300;
        // Level 45 shows as "45/300", since the maximum is fixed here.
        string limitText = _adjutantData.iLv + "/" + tmpMaxLv;
        SetText(limitText, LABEL_LIMIT);

        // Each final stat is computed from the transcendence count cast to int.
        string ldsText = adjData.GetFinalLDS((int)_adjutantData.iTranscendence).ToString();
        SetText(ldsText, LABEL_LDS);

        string strText = adjData.GetFinalSTR((int)_adjutantData.iTranscendence).ToString();
        SetText(strText, LABEL_STR);

        string intText = adjData.GetFinalINT((int)_adjutantData.iTranscendence).ToString();
        SetText(intText, LABEL_INT);

        string polText = adjData.GetFinalPOL((int)_adjutantData.iTranscendence).ToString();
        SetText(polText, LABEL_POL);
        
        // The face image, looked up by the adjutant's icon name, is set as the face renderer's
        // material texture.
        objBG[BODY_FACE].renderer.material.mainTexture = MainController.dataMgr.LoadFaceImages(adjData.icon);
    }
}
