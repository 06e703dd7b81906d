/*
 * WPF user control with no behavior in code; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SM.Tools
{
    /// <summary>
    /// Interaction logic for ProgAccStaticImageControl.xaml
    /// </summary>
    public partial class ProgAccStaticImageControl : UserControl
    {
        public ProgAccStaticImageControl()
        {
            // Runs in the constructor so the declared content exists before the control is shown.
            InitializeComponent();
        }
    }
}
