/// <summary>
/// Guild member grades as the server sends them (GuildGrade); the number is the grade.
/// </summary>
public enum E_GUILD_GRADE
{
    E_GUILD_GRADE_10 = 10,
    E_GUILD_GRADE_30 = 30,
    E_GUILD_GRADE_50 = 50,
    E_GUILD_GRADE_90 = 90,
}
