/*
 * A WPF user control with no behaviour of its own beyond building what its XAML markup declares.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedFortyPercentControl.xaml
    /// </summary>
    public partial class FragmentedFortyPercentControl : UserControl
    {
        public FragmentedFortyPercentControl()
        {
            // Must run in the constructor so that named elements and content exist before the
            // control is shown.
            InitializeComponent();
        }
    }
}
