/*
 * Test harness for cutscenes. Awake warns if any AC.Char exists in the scene and, when no
 * MainController is running, builds one under this object with a DataManager and a SoundManager.
 * Start then auto-plays the assigned cutscene without loading a scene or NPCs.
 */
using UnityEngine;

public class AdventureCreatorTester : MonoBehaviour {

    public GameCutScene gameCutscene;
	
	public enum EGamePlayer
	{
		Kwanwoo         = 0,
		Hahuyeon        = 1,
		Daekyo          = 2,
		Joun            = 3,  
		Jangryo         = 4,
		Taesaja         = 5,
		Hwangwolyeong   = 6,
	};

	public EGamePlayer gamePlayer;

	// Use this for initialization
	void Awake () 
	{
		AC.Char npc = FindObjectOfType<AC.Char>();

		if (npc != null) {
			Debug.LogError("NPCs founds!! Remove NPCs node!!");
		}
		InitMainContoller();
	}

	void InitMainContoller()
	{
		// A running game session already supplies the managers, so nothing is created in that
		// case.
		if( MainController.Instance != null )
			return;
		
		GameObject go = new GameObject();
		go.name = "TEST_DATAMANAGER";
		go.transform.parent = this.transform;
		DataManager dm = go.AddComponent<DataManager>();
		MainController.dataMgr = dm;
		if(MainController.Instance == null)
			MainController.Instance = go.AddComponent<MainController>();
		
		if ( MainController.soundMgr == null )
			MainController.soundMgr = go.AddComponent<SoundManager>();
	}

	// Use this for initialization
	void Start () 
	{
        gameCutscene.Init(null, null, string.Empty, Finish, _bLoadScene: false, _bLoadNPC: false, isAutoStart: true);
	}

    void Finish()
    {

    }
}
