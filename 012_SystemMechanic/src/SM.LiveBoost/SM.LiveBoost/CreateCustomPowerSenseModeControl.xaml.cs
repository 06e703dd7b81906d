/*
 * Construction only runs InitializeComponent, loading the elements declared in the paired XAML.
 */
using System.Windows.Controls;

namespace SM.LiveBoost
{
    public partial class CreateCustomPowerSenseModeControl : UserControl
    {
        public CreateCustomPowerSenseModeControl()
        {
            this.InitializeComponent();
        }
    }
}
