namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// Where ActiveSync mode closed: logged on exit.
    /// </summary>
    public enum ASyncModeCloseType
    {
        NoArguement = 1,
        UninstalledProduct = 2,
        SubscriptionExpired = 3,
        TUDDownloadedToday = 4,
        Closing = 5,
        ClosingWithoutParameter = 6,
        AsyncException = 7,
        ClosingWithoutArguements = 8,
        TimerExpired = 9
    }
}
