/*
 * A WPF user control whose code-behind only loads its markup; appearance lives entirely in the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedThirtyPercentControl.xaml
    /// </summary>
    public partial class FragmentedThirtyPercentControl : UserControl
    {
        public FragmentedThirtyPercentControl()
        {
            // Loads the markup content for this instance; omitting it leaves an empty control at
            // runtime.
            InitializeComponent();
        }
    }
}
