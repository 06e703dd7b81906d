/*
 * Code-behind for a WPF overlay user control whose content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace talnenia.Infrastructure.Dialogs
{
    /// <summary>
    /// Interaction logic for SSConflictingAVsWarningOverlayControl.xaml
    /// </summary>
    public partial class SSConflictingAVsWarningOverlayControl : UserControl
    {
        public SSConflictingAVsWarningOverlayControl()
        {
            // Loads the paired XAML, so named elements are null until this runs.
            this.InitializeComponent();
        }
    }
}
