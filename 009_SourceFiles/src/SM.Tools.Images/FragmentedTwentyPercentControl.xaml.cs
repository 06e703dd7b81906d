/*
 * WPF control code-behind; construction only loads its XAML-defined visuals.
 */
using System.Windows;
using System.Windows.Controls;

namespace SM.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedTwentyPercentControl.xaml
    /// </summary>
    public partial class FragmentedTwentyPercentControl
    {
        public FragmentedTwentyPercentControl()
        {
            // Without this call the control renders empty.
            InitializeComponent();
        }
    }
}
