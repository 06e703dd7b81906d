/*
 * A WPF user control with only a constructor, which builds its XAML-defined content and nothing
 * more.
 */
using System.Windows;
using System.Windows.Controls;
namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedTenPercentControl.xaml
    /// </summary>
    public partial class FragmentedTenPercentControl : UserControl
    {
        public FragmentedTenPercentControl()
        {
            // Creates the elements described in markup; the control displays nothing until this
            // has run.
            InitializeComponent();
        }
    }
}
