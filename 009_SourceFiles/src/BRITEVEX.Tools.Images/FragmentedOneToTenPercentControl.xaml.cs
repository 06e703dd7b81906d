/*
 * A plain WPF user control; its code-behind adds no logic, and everything visible is defined in
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedOneToTenPercentControl.xaml
    /// </summary>
    public partial class FragmentedOneToTenPercentControl : UserControl
    {
        public FragmentedOneToTenPercentControl()
        {
            // Loads the control's markup into this instance; without it, no content gets created
            // at runtime.
            InitializeComponent();
        }
    }
}
