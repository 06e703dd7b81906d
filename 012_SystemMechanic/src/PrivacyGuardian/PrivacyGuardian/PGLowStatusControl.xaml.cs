/*
 * A WPF user control whose code-behind holds no state and only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SM.PrivacyGuardian
{
    /// <summary>
    /// Interaction logic for PGLowStatusControl.xaml
    /// </summary>
    public partial class PGLowStatusControl : UserControl
    {
        public PGLowStatusControl()
        {
            // Builds the content defined in the markup.
            this.InitializeComponent();
        }
    }
}
