namespace GameState.GameSettings
{
    /// <summary>
    /// The languages the settings offer, named as the locale tables are.
    /// </summary>
    public enum Languages
    {
        english,
        german,
        french,
        russian,
        spanish,
        chinese,
        korean,
        japanese,
        swedish,
        italian
    }
}
