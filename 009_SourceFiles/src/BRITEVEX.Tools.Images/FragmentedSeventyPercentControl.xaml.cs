/*
 * A WPF user control whose constructor builds the markup-defined content and adds no further code
 * or state.
 */
using System.Windows;
using System.Windows.Controls;
namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedSeventyPercentControl.xaml
    /// </summary>
    public partial class FragmentedSeventyPercentControl : UserControl
    {
        public FragmentedSeventyPercentControl()
        {
            // Turns the markup into live elements for this instance; skipping it leaves the
            // control empty.
            InitializeComponent();
        }
    }
}
