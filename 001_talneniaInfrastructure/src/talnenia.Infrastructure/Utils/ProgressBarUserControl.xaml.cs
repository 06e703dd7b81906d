/*
 * Code-behind for a progress bar user control; all of its visuals are defined in the paired XAML.
 */
using System.Windows.Controls;

namespace talnenia.Infrastructure.Utils
{
    /// <summary>
    /// Interaction logic for ProgressBarUserControl.xaml
    /// </summary>
    public partial class ProgressBarUserControl : UserControl
    {
        public ProgressBarUserControl()
        {
            this.InitializeComponent();
        }
    }
}
