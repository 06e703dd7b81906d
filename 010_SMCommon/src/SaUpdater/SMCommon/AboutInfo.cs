/*
 * A plain property bag for license expiry, remaining time and service status, with no logic of its
 * own.
 */
namespace talnenia.Controller
{
    public class AboutInfo
    {
        public string SerialNumber { get; set; }
        /// <summary>
        /// The ticks are held as a string, so they must be parsed before any date arithmetic.
        /// </summary>
        public string ExpiryDateTicks { get; set; }
        public string ExpiryDate { get; set; }
        public int DaysRemaining { get; set; }
        public string TimeRemaining { get; set; }

        public string ServiceStatus { get; set; }
        public bool IsOngoing { get; set; }
        public bool IsExpired { get; set; }
    }
}
