/*
 * Plays a stage's opening cutscene and then moves on to the dialog scene. Start goes straight to
 * dialog if the next-scene mode is not OPENING, if the episode stage is already cleared, in
 * episode 1, or if no cutscene prefab loads. Otherwise it spawns the cutscene and a loading panel.
 * Update waits for loading to finish, then removes the panel and runs the cutscene.
 * FinishCutScene, passed to the cutscene as its callback, destroys the cutscene and opens dialog.
 */
using UnityEngine;

public class CutsceneScene : UIController 
{
	protected GameCutScene cutScene;
	protected LoadingUI loadingPanel;
	
	/// <summary>
	/// Stays -1 until SetInfo stores the stage id, which Start looks up and which is passed on to
	/// the dialog scene.
	/// </summary>
	protected int sceneInfo = -1;


	#region UIController
	public override void Awake()
	{		

		DataManager.DebugLog("CutsceneScene Awake");
		this.m_eSceneType = E_SCENE.eSCENE_CUTSCENE;

	}
	public override void SetInfo(int sceneInfo)
	{
		this.sceneInfo = sceneInfo;
	}
	#endregion


	#region Function
	void Start()
	{		
		if(GamePlayScene.nextSceneInfo != (int)GamePlayScene.eNextSceneMode.OPENING)
		{
			FinishCutScene();
			return;
		}

        var stageInfo = DataManager.GetStageInfo(this.sceneInfo);

		// Cleared stages and every stage of episode 1 go straight to dialog without a cutscene.
		if(DataManager.IsClearEpisodeStage(DataManager.currentEpisode, DataManager.currentStageType, stageInfo.nIndex) ||
		   (DataManager.currentEpisode == 1))
		{
			GotoSceneDialog();
		}
		else
		{
			bool hasScene = false;
            var cutSceneData = DataManager.GetCutscene(DataManager.currentStageType, stageInfo.nIndex, DataManager.myInfo.myFamilyCommonData);
            if (string.IsNullOrEmpty(cutSceneData.cutscene) == false)
            {
                var cutSceneObj = MainController.dataMgr.LoadCutscenePrefab(cutSceneData.cutscene);
                if (cutSceneObj != null)
                {
                    var obj = (GameObject)Instantiate(cutSceneObj);
                    cutScene = obj.GetComponent<GameCutScene>();
                    cutScene.Init(null, null, stageInfo.enemyLevel, FinishCutScene, true, true, false);
                    hasScene = true;

                    PlayBGM(cutSceneData.bgm);
                }
            }
			
			if(hasScene)
			{			
				this.loadingPanel = (LoadingUI) Instantiate(MainController.Instance.uiScenePrefab[8], new Vector3(0f,0f,0f), Quaternion.identity);
			}
			else
			{
				GotoSceneDialog();
			}
		}

		
	}
	void Update()
	{
		// Once loading is done, the panel is destroyed and the cutscene starts. Clearing
		// loadingPanel keeps this from repeating and ends the progress updates below.
		if(this.loadingPanel != null && LoadingUI.isLoadingDone)
		{
			Object.DestroyImmediate(this.loadingPanel.gameObject);
			this.loadingPanel = null;
			
			cutScene.operation = null;
			cutScene.RunCutscene();
		}

		if(this.loadingPanel != null && this.cutScene != null && this.cutScene.operation != null)
		{
			this.loadingPanel.UpdateProgress(cutScene.operation);
		}
	}

    private void PlayBGM(string name = null)
    {
        // Only OPENING and NORMAL modes set music. NORMAL always uses the tutorial track at full
        // volume, and OPENING uses the given name or Episode{stageType}_BGM at half volume.
        if (GamePlayScene.nextSceneInfo != (int)GamePlayScene.eNextSceneMode.OPENING &&
            GamePlayScene.nextSceneInfo != (int)GamePlayScene.eNextSceneMode.NORMAL)
        {
            return;
        }
        
        var bgmName = name;
        if (string.IsNullOrEmpty(bgmName))
        {
            bgmName = "Episode" + DataManager.currentStageType + "_BGM";
        }

        if (GamePlayScene.nextSceneInfo == (int)GamePlayScene.eNextSceneMode.NORMAL)
        {
            bgmName = "Tutorial_Direction_BGM";
        }

        string bgmFile = "BGM/" + bgmName;


        // Starts music only when none is playing or a different file is playing, so the same track
        // is not restarted.
        if ( !MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != bgmFile)
        {
            if (GamePlayScene.nextSceneInfo != (int)GamePlayScene.eNextSceneMode.NORMAL)
            {
                MainController.soundMgr.PlayBGMInResource(bgmName, true, 0.5f);
            }
            else
            {
                MainController.soundMgr.PlayBGMInResource(bgmName, true, 1f);
            }
        }
    }

	void FinishCutScene()
	{
		if(this.cutScene != null)
		{
			NGUITools.DestroyImmediate(this.cutScene.gameObject);
			this.cutScene = null;
		}

		GotoSceneDialog();
	}
	void GotoSceneDialog()
	{
		NextScene(E_SCENE.eSCENE_DIALOG, this.sceneInfo);
	}
	#endregion
}
