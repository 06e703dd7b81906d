/*
 * Code-behind for a WPF user control; everything it shows comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SM.Tools;

namespace SM.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedEightyPercentControl.xaml
    /// </summary>
    public partial class FragmentedEightyPercentControl : UserControl
    {
        public FragmentedEightyPercentControl()
        {
            // Generated call that builds the XAML-declared elements when the control is created.
            InitializeComponent();
        }
    }
}
