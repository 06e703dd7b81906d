namespace SMInfrastructure.Utility
{
    /// <summary>
    /// Where the main window's looks come from: the theme dictionaries.
    /// </summary>
    public static class ImageFetcherHelper
    {
        public const string DARK_THEME_STYLE_URI = "pack://application:,,,/SystemMechanic;component/src/SystemMechanic/Themes/DarkTheme.xaml";
        public const string STANDARD_THEME_STYLE_URI = "pack://application:,,,/SystemMechanic;component/src/SystemMechanic/Themes/LightTheme.xaml";
    }
}
