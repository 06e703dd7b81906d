namespace SMInfrastructure.Resources
{
    /// <summary>
    /// Fixed strings: the theme names saved in the user settings.
    /// </summary>
    public static class ResourceStrings
    {
        public const string STRING_DARK_THEME_NAME = "Dark";
        public const string STRING_LIGHT_THEME_NAME = "Light";
    }
}
