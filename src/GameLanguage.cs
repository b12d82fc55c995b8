/// <summary>
/// The languages in the order the options list them; the int value is saved and indexes the language
/// buttons.
/// </summary>
public enum GameLanguage
{
    English,
    Portuguese,
    ChineseSimplified,
    ChineseTraditional,
    Russian,
    Japanese,
    Spanish
}
