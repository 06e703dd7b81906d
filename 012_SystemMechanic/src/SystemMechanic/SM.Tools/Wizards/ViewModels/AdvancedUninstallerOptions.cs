namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// Profiles the tool models are opened with.
    /// </summary>
    public static class StateInfoDict
    {
        public static string SoftwareInventoryState = talnenia.SDKModels.Profile.Recommended;
    }

    /// <summary>
    /// Entries of the Advanced Uninstaller's action list, by index.
    /// </summary>
    public enum UninstallOption
    {
        UninstallButtonClicked = 0
    }
}
