/// <summary>
/// The game's two languages. TextManager stores the member's name in PlayerPrefs and compares it
/// with ToString, so the names are part of the save.
/// </summary>
public enum Languages
{
    English,
    Česky
}
