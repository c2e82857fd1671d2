// The dungeon modes the code compares GamePlayScene.nGamePlayType with. Personal is the one-on-one
// real-time PVP battle (nGamePlayType 4, see DialogScene.Start), where the roll cool is 3 seconds.
public enum DungeonMode
{
	Personal = 4,
}
