/// <summary>
/// Game-wide settings kinds: the languages the option screen offers (DataManager's
/// m_Setting.language; 2 uses the device's own) and how a placed mob stands.
/// </summary>
public static class Define
{
	public static class Language
	{
		public enum LanguageKind
		{
			LANGUAGE_KR = 0,
			LANGUAGE_CN = 1,
		}
	}

	public enum STAND_AROUND_TYPE
	{
		STAND_AROUND_TYPE_STAND_STILL = 0,
	}
}
