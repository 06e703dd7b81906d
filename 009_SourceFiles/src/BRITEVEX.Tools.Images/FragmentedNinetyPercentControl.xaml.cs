/*
 * A WPF user control with no logic of its own; the constructor only builds its declared markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRITEVEX.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedNinetyPercentControl.xaml
    /// </summary>
    public partial class FragmentedNinetyPercentControl : UserControl
    {
        public FragmentedNinetyPercentControl()
        {
            // Parses and attaches the markup content; leaving it out yields a blank control with
            // no children.
            InitializeComponent();
        }
    }
}
