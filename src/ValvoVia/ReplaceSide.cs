namespace ValvoVia
{
    /// <summary>
    /// Index into the replacement array of StringUtil.GetTextAsSingleLine:
    /// [FindSide] holds the characters to find, [ChangeSide] the characters that replace them.
    /// </summary>
    public enum ReplaceSide
    {
        FindSide = 0,
        ChangeSide = 1
    }
}
