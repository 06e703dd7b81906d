namespace talnenia.Infrastructure
{
    /// <summary>
    /// ABControllerAction enum lists the available actions on an ACController instance
    /// </summary>
    public enum ABControllerAction
    {
        /// <summary>Display "About" box - in full mode</summary>
        ShowAboutFull,

        /// <summary>Display "About" box - standard</summary>
        ShowAbout,

        /// <summary>Display Activation screen</summary>
        ShowActivationScreen,

        /// <summary>Display Activation screen with the option "Free Trial" highlighted</summary>
        ShowActivationScreenFree,

        /// <summary>Manually Check For Updates</summary>
        CheckForUpdates,
    }
}
