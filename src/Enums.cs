/// <summary>
/// Tutorial numbers and stage numbers by content, under the names the adjutant battle and PVP
/// screens test them with TutorialUIManager.IsTutorial (the numbers are those of the
/// TutorialEventNN_MM methods).
/// </summary>
public static class Enums
{
	public static class TutorialPhaseType
	{
		// Tutorial 17: sample adjutants (Kwanwoo first), the attack deck set automatically and
		// the adjutant battle started against a canned rival.
		public const int kTutorialPhase_KwanwooTake_CreateOldDeck = 17;
		// Tutorial 20: the adjutant wave, whose deck is saved at TutorialEvent20_17.
		public const int kTutorialPhase_KwanwooTake_CreateDefanceDeck = 20;
	}

	public static class TutorialEvent
	{
		// No particular stage: any stage of the tutorial.
		public const int kTutorialEvent_None = -1;
		// Stage 17 of tutorial 20: the deck is saved (TutorialEvent20_17).
		public const int kTutorialEvent_CreateDefenceDeck = 17;
	}

	public static class Tutorial
	{
		public enum EContentsType
		{
			// Tutorial 18: the world PVP battle, whose match TutorialEvent18_08 starts.
			DOTUTORIAL_WORLDPVP_PVP = 18,
		}
	}
}
