/*
 * WPF user control code-behind whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace SM.LiveBoost
{
    public partial class CPUSpeedOnLiveBoostUserControl : UserControl
    {
        public CPUSpeedOnLiveBoostUserControl()
        {
            this.InitializeComponent();
        }
    }
}
