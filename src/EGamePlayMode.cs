// The kind of battle being started, by the codes GamePlayScene.nGamePlayType holds and the
// dialog scene starts by (3 a dominion battle, 4 the real-time fight over another's land,
// 5 a revolt suppression, 8 an adjutant battle); the land popups set these where the newer
// popup sets the same numbers.
public enum EGamePlayMode
{
	PC_DOMINION = 3,
	INVASION = 4,
	QUELL_REBELLION = 5,
	ADJUTANT_PVP = 8,
}
