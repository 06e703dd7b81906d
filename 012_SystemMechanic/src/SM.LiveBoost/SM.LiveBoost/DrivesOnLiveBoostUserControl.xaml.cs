/*
 * User control whose code-behind does nothing beyond loading its XAML content.
 */
using System.Windows.Controls;

namespace SM.LiveBoost
{
    public partial class DrivesOnLiveBoostUserControl : UserControl
    {
        public DrivesOnLiveBoostUserControl()
        {
            this.InitializeComponent();
        }
    }
}
