/*
 * Code-behind for a WPF control whose content is defined in its XAML.
 */
using System.Windows.Controls;

namespace talnenia.Infrastructure.Dialogs
{
    /// <summary>
    /// Interaction logic for SSFirstProRunPromptToInstallSSControl.xaml
    /// </summary>
    public partial class SSFirstProRunPromptToInstallSSControl
    {
        /// <summary>
        /// No base type is named here, so it comes from the XAML root element.
        /// </summary>
        public SSFirstProRunPromptToInstallSSControl()
        {
            this.InitializeComponent();
        }
    }
}
