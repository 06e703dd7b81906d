using System.Windows.Controls;

namespace SM.SystemMechanic {
    /// <summary>
    /// Interaction logic for GearWatermarkIconControl.xaml
    /// </summary>
    public partial class GearWatermarkIconControl : UserControl {
        public GearWatermarkIconControl() {
            // InitializeComponent builds the visual tree from XAML; the control is empty without
            // it.
            InitializeComponent();
        }
    }
}
