// The PVP modes PVPRealTime.nPVPMode holds, as the mob raid compares it. The code tests the
// mode numbers 1 to 3 (0 is the default) and names only the totem spirit mode, so it takes the
// next number, 4.
public enum GAME_MODE
{
	GM_TOTEMSPIRIT = 4,
}
