namespace SM.PrivacyGuardian.ViewModels
{
    /// <summary>
    /// The privacy status the dashboard shows, from the estimated privacy score.
    /// </summary>
    public enum PGStatus
    {
        GOOD,
        FAIR,
        LOW,
        CRITICAL,
        UNKNOWN
    }
}
