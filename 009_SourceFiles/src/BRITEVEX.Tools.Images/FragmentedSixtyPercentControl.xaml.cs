/*
 * A WPF user control that holds no state or logic; its code only loads what its markup declares.
 */
using System.Windows;
using System.Windows.Controls;
namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedSixtyPercentControl.xaml
    /// </summary>
    public partial class FragmentedSixtyPercentControl : UserControl
    {
        public FragmentedSixtyPercentControl()
        {
            // Builds the markup-declared content; any code added to the constructor that uses that
            // content should follow this call.
            InitializeComponent();
        }
    }
}
