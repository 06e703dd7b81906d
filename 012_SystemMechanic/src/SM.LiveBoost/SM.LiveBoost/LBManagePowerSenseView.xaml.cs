using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SM.LiveBoost
{
    /// <summary>
    /// Manage PowerSense: the custom PowerSense mode panel
    /// </summary>
    [Export("LBManagePowerSenseView")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class LBManagePowerSenseView : UserControl
    {
        public LBManagePowerSenseView()
        {
            InitializeComponent();
        }
    }
}
