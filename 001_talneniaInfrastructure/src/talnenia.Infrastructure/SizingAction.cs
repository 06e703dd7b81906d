namespace talnenia.Infrastructure
{
    /// <summary>
    /// The window edge or corner to size from (the WMSZ_ codes of WM_SIZING)
    /// </summary>
    public enum SizingAction
    {
        West = 1,
        East = 2,
        North = 3,
        NorthWest = 4,
        NorthEast = 5,
        South = 6,
        SouthWest = 7,
        SouthEast = 8,
    }
}
