/*
 * Code-behind for a plain user control that only builds its XAML-defined visuals when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace SM.SystemMechanic {
    /// <summary>
    /// Interaction logic for ActiveCareRepairCompleteIconControl.xaml
    /// </summary>
    public partial class ActiveCareRepairCompleteIconControl : UserControl {
        public ActiveCareRepairCompleteIconControl() {
            // InitializeComponent loads the markup; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
