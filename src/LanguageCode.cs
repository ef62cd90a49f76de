/// <summary>
/// The languages the game's texts come in.
/// </summary>
public enum LanguageCode
{
    EN,
    ZH_CN,
    ZH_TW
}
