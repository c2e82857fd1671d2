/// <summary>
/// Tutorial numbers by the screen they run on, and stage numbers within one, as
/// TutorialUIManager.IsTutorial(tutorial, stage) takes them.
/// </summary>
public static class TutorialDefine
{
	public enum TUTORIAL_SCENE
	{
		ADJUTANT_LIST = 7,		// tutorial 7: adjutant fusion in the adjutant list
	}

	public enum TUTORIAL_TUTORIAL
	{
		FUSION = 3,				// stage of tutorial 7 that points at the fusion material
	}
}
