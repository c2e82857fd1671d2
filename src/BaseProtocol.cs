/// <summary>
/// Groups protocol numbers as compile-time constants: a version value, a Constants class and a
/// ProtocolSize class in which the name-sized debug value is 96 + 12 = 108. The constructor does
/// nothing.
/// </summary>
public class BaseProtocol
{
    public BaseProtocol()
    {

    }

    public const int GAME_VERSION = 949;

    public static class Constants
    {
        public const int SIZE = 256;
        public const int SIZE_SUB = 4;
        public const int LOGIN_ID = 16777215;
        public const int LOGIN_PROT = 16777215;
        public const int HEADER_SIZE = 3;
        public const int SIZE_BIG = 1;
        public const int SHORT_PROT = 3;
    }

    public static class ProtocolSize
    {
        public const int dPROTOCOL_HEADER_SIZE = 3;
        public const int dPROTOCOL_CMD_SIZE = 2;

        public const int dPROTOCOL_BIT_SIZE_REL = 96; // 기본 비트 (1byte 단위로)
        public const int dPROTOCOL_BIT_SIZE_DBG = 96; // 기본 비트 (1byte 단위로)
        public const int dPROTOCOL_BIT_SIZE_DBG_NAME = dPROTOCOL_BIT_SIZE_DBG + 12; // 기본 비트 (1byte 단위로) + 캐릭터 이름길이
    }
}
