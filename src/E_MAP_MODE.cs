// The battle kinds the joystick steers differently, by their GamePlayScene.nGamePlayType
// (MAP_SERVER_INDEX) codes: 2 is a mob raid (the dialog scene starts a mob raid at 2).
public enum E_MAP_MODE
{
	E_MAPMODE_MOB = 2,
}
