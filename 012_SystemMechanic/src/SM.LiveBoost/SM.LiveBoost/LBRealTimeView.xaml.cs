using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SM.LiveBoost
{
    /// <summary>
    /// LiveBoost real-time status: the CPU speed, core usage and drives panels
    /// </summary>
    [Export("LBRealTimeView")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class LBRealTimeView : UserControl
    {
        public LBRealTimeView()
        {
            InitializeComponent();
        }
    }
}
