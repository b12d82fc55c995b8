/// <summary>
/// Rune types: 0 fortified, 1 fragile, and the co-op runes that are used up in a co-op match.
/// </summary>
public static class RunaType
{
    public const int TIPO_FORTIFICADA = 0;
    public const int TIPO_FRAGIL = 1;
    public const int TIPO_COOP = 2;
}
