using System.Windows.Controls;

namespace SM.Tools.Images
{
    /// <summary>
    /// Interaction logic for FragmentedZeroPercentControl.xaml
    /// </summary>
    public partial class FragmentedZeroPercentControl
    {
        public FragmentedZeroPercentControl()
        {
            // Builds the elements declared in FragmentedZeroPercentControl.xaml; without this call
            // the control shows nothing.
            InitializeComponent();
        }
    }
}
