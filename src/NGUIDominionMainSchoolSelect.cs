/*
 * Acts as a chooser between two school views for the dominion stored in
 * DataManager.instance.SelectedSchool. Each button sends a server request behind a wait screen. On
 * a successful reply the data array is parsed into the dominion's adjutant school arrays, and the
 * scene is asked to move to the matching view. That view receives the dominion, its static data
 * and the parsed array, and then this chooser destroys itself. SetInfo must be called with the
 * scene before any reply arrives, since both finish steps use it.
 */
using UnityEngine;
using SimpleJSON;

public class NGUIDominionMainSchoolSelect : MonoBehaviour
{
    protected NGUIDominionMainSchool mainSchool;
    protected NGUIDominionMainSchoolChangeSkill mainSchoolChangeSkill;
    
    protected stDominion dominionSchool;
    protected stDominionData dominionData;

    DominionMainScene scene;

    void Awake()
    {
        dominionSchool = DataManager.instance.SelectedSchool;
        
        // If the static data for the dominion index is missing, only a warning is logged and the
        // flow continues with dominionData as the lookup set it.
        if(!DataManager.GetDominionData(dominionSchool.nDominionIndex, out dominionData))
        {
            DataManager.DebugLogWarning("stDominionData not founds = " + dominionSchool.nDominionIndex) ;
        }

        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    public void SetInfo(DominionMainScene scene)
    {
        this.scene = scene;
    }

    public void OnClickReinforce()
    {
        OnProcessAdjutantSchoolInfo();
    }

    public void OnClickChangeSkill()
    {
        OnProcessAdjutantSchoolChangeSkillInfo();
    }

#region Net - AdjutantSchoolInfo
    public void OnClickClose(GameObject caller)
    {
        // DestroyImmediate removes the chooser at once, unlike the deferred Destroy used after a
        // successful reply.
        NGUITools.DestroyImmediate(gameObject);
    }

    private void OnProcessAdjutantSchoolInfo()
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_AdjutantSchoolInfo(AdjutantSchoolInfoCallback);
    }

    private void AdjutantSchoolInfoCallback(WWWProxy www)
    {
        // The wait screen is closed before any check so it does not stay up on a connection error,
        // which is only logged.
        NGUIWaitScreen.End();
      
        if (www.error != null)
        {
            DataManager.DebugLog("<color=red>AdjutantSchoolInfo : Cannot Connect to Server</color>");
            return;
        }

        if (www.isDone)
        {
            DataManager.DebugLog("AdjutantSchoolInfo : " + www.text);
            JSONNode curJSON = JSON.Parse(www.text);
            // The reply's result field must parse as an integer; it is read as an E_ERROR_TYPE,
            // and any non-success code shows the standard network error box.
            int nValue = int.Parse(curJSON["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE eErrCode = (E_ERROR_TYPE)nValue;
            if (eErrCode == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode curDataJSON = curJSON["data"];

                JSONArray array = (JSONArray)curDataJSON;

                // Entries are parsed into the existing AdjutantSchool array by position, so the
                // reply must not hold more entries than that array has.
                for (int i = 0; i < array.Count; i++)
                {
                    dominionSchool.AdjutantSchool[i].ParseSCV(array[i]);
                }

                OnFinishedAdjutantShoolInfo(dominionSchool.AdjutantSchool);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrCode);
            }
        }
    }

    private void OnFinishedAdjutantShoolInfo(stAdjutantSchool[] reply)
    {
        if (mainSchool == null)
        {
            mainSchool = scene.MoveSchoolReinforce();
        }
        
        mainSchool.SetSchoolInfo(dominionSchool, dominionData, reply);

        // Destroy is deferred to the end of the frame, after the new view has been filled.
        GameObject.Destroy(gameObject);
    }
#endregion
#region Net - AdjutantSchoolChageSkillInfo
    private void OnProcessAdjutantSchoolChangeSkillInfo()
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqAdjutantSchoolSkillInfo(AdjutantSchoolChageSkillInfoCallback);
    }

    private void AdjutantSchoolChageSkillInfoCallback(WWWProxy www)
    {
        NGUIWaitScreen.End();

        if (www.error != null)
        {
            DataManager.DebugLog("<color=red>AdjutantSchoolInfo : Cannot Connect to Server</color>");
            return;
        }

        if (www.isDone)
        {
            DataManager.DebugLog("AdjutantSchoolInfo : " + www.text);
            JSONNode curJSON = JSON.Parse(www.text);
            int nValue = int.Parse(curJSON["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE eErrCode = (E_ERROR_TYPE)nValue;
            if (eErrCode == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode curDataJSON = curJSON["data"];

                JSONArray array = (JSONArray)curDataJSON;

                // Unlike the reinforce path, the skill array is created here on first use and
                // sized to this reply; later replies reuse it and must not be longer.
                if (dominionSchool.AdjutantSchoolSkill == null)
                    dominionSchool.AdjutantSchoolSkill = new stAdjutantSchool[array.Count];

                for (int i = 0; i < array.Count; i++)
                {
                    dominionSchool.AdjutantSchoolSkill[i].ParseSCV(array[i]);
                }

                OnFinishedAdjutantShoolChangeSkillInfo(dominionSchool.AdjutantSchoolSkill);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrCode);
            }
        }
    }

    private void OnFinishedAdjutantShoolChangeSkillInfo(stAdjutantSchool[] reply)
    {
        if (mainSchoolChangeSkill == null)
        {
            mainSchoolChangeSkill = scene.MoveSchoolChangeSkill();
        }

        mainSchoolChangeSkill.SetSchoolInfo(dominionSchool, dominionData, reply);

        GameObject.Destroy(gameObject);
    }
#endregion
}
