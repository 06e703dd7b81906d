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

        /// <summary>Display "About" box - free product</summary>
        AboutFree,

        /// <summary>Display Activation screen - restricted product</summary>
        ActivationRestricted,

        /// <summary>Activation available (product expired, or e-mail activation without serial; start trial)</summary>
        ActivationAvailable,

        /// <summary>Activate now: enter the serial number</summary>
        ActiveNow,

        /// <summary>Enter the activation key (serial)</summary>
        EnterSerial,

        /// <summary>Smart entry activation through support (grace period without activation)</summary>
        SupportSmartEntry,

        /// <summary>Display "About" box - standard</summary>
        About = ShowAbout,

        /// <summary>Display Activation screen</summary>
        Activate = ShowActivationScreen,

        /// <summary>Display Activation screen - paid product</summary>
        ActivationPaid = ShowActivationScreen,

        /// <summary>Display Activation screen with the option "Free Trial" highlighted</summary>
        ActivationFree = ShowActivationScreenFree,

        /// <summary>Manually Check For Updates</summary>
        CheckForUpdate = CheckForUpdates,

        /// <summary>Manually Check For Updates</summary>
        Update = CheckForUpdates,
    }
}
