namespace SM.DriveScrubber.ViewModels
{
    /// <summary>
    /// Texts of the bootable USB wizard: the engine's progress message while it installs the boot image, and the
    /// symbols of the time remaining.
    /// </summary>
    public static class Constants
    {
        public const string SelfProtect = "SelfProtect";
        public const string MinuteSymbol = "m ";
        public const string SecondSymbol = "s";
    }

    /// <summary>
    /// Actions of the Drive Scrubber engine the wizards tell apart in its action events: the drive list (the analysis)
    /// is not the end the bootable USB wizard waits for, the boot image's install (START) is.
    /// </summary>
    public static class ToolAction
    {
        public const int DriveScrubberRollback = (int)talnenia.SDK.Interop.ActionEnum.ACTION_ANALYZE;
    }
}
