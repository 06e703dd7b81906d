/*
 * Code-behind with no logic beyond loading the control's XAML at construction.
 */
using System.Windows.Controls;

namespace SM.LiveBoost
{
    public partial class InfoTooltipControl : UserControl
    {
        public InfoTooltipControl()
        {
            this.InitializeComponent();
        }
    }
}
