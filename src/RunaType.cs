/// <summary>
/// Rune types: 2 marks the co-op runes, which a co-op match uses up.
/// </summary>
public static class RunaType
{
    public const int TIPO_COOP = 2;
}
