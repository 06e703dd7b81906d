/*
 * Code-behind whose only work is loading the control's XAML-defined content when it is
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace SM.SystemShield.Dialogs
{
    /// <summary>
    /// Interaction logic for SSAddFileExtensionExclusionOverlayControl.xaml
    /// </summary>
    public partial class SSAddFileExtensionExclusionOverlayControl
    {
        public SSAddFileExtensionExclusionOverlayControl()
        {
            // Builds the element tree from the paired XAML; without this call the control shows
            // nothing.
            InitializeComponent();
        }
    }
}
