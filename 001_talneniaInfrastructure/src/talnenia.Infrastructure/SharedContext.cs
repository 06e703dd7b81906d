namespace talnenia.Infrastructure
{
    /// <summary>
    /// State shared by the screens: the product buttons open the scan view instead of the dashboard while a scan runs.
    /// </summary>
    public class SharedContext
    {
        public bool IsMKScanStarted { get; set; }

        public bool IsSSScanStarted { get; set; }
    }
}
