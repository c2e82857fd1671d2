/// <summary>
/// Which sign-in the account uses (DataManager.serverTypeID); TitleScene logs in again through
/// the same one.
/// </summary>
public enum EServerType
{
    SERVER_GUEST = 0,
    SERVER_NAVER,
    SERVER_GOOGLEPLUS,
    SERVER_GAMECENTER,
    SERVER_KAKAO,
    SERVER_ZALVANOR,
}
