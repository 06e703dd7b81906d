/*
 * Code-behind for a WPF overlay user control whose content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace talnenia.Infrastructure.Dialogs
{
    /// <summary>
    /// Interaction logic for HomeLicenseAbusedOverlayControl.xaml
    /// </summary>
    public partial class HomeLicenseAbusedOverlayControl : UserControl
    {
        public HomeLicenseAbusedOverlayControl()
        {
            // Loads the paired XAML; named elements stay null until it runs.
            this.InitializeComponent();
        }
    }
}
