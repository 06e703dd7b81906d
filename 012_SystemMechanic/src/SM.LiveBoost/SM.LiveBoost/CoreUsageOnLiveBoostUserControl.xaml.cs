/*
 * Code-behind that builds this user control's visual tree from XAML on construction.
 */
using System.Windows.Controls;

namespace SM.LiveBoost
{
    public partial class CoreUsageOnLiveBoostUserControl : UserControl
    {
        public CoreUsageOnLiveBoostUserControl()
        {
            this.InitializeComponent();
        }
    }
}
