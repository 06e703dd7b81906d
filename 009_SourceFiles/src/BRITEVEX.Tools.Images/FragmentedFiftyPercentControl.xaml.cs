/*
 * A WPF user control whose code only loads its markup, so all of its content and layout come from
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;
namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedFiftyPercentControl.xaml
    /// </summary>
    public partial class FragmentedFiftyPercentControl : UserControl
    {
        public FragmentedFiftyPercentControl()
        {
            // Builds the element tree from the markup; if this call is skipped, the control shows
            // nothing.
            InitializeComponent();
        }
    }

    
}
