/*
 * Code-behind for a WPF overlay user control whose content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace talnenia.Infrastructure.Dialogs
{
    /// <summary>
    /// Interaction logic for RestartRequiredSSInstallFailOverlayControl.xaml
    /// </summary>
    public partial class RestartRequiredSSInstallFailOverlayControl : UserControl
    {
        public RestartRequiredSSInstallFailOverlayControl()
        {
            // Loads the paired XAML, so named elements are null until this runs.
            this.InitializeComponent();
        }
    }
}
