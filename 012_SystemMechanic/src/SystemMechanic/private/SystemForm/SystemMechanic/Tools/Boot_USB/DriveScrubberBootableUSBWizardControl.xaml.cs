using System.ComponentModel.Composition;
using System.Windows.Controls;
using SM.DriveScrubber.ViewModels;

namespace SM.DriveScrubber
{
    /// <summary>
    /// Drive Scrubber bootable USB wizard: writes the boot image to a USB drive (opened from the wipe wizard and the
    /// toolbox).
    /// </summary>
    [Export(SM.Tools.ToolsViewModel.DriveScrubberBootableUSBWizardViewName)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DriveScrubberBootableUSBWizardControl : UserControl
    {
        public DriveScrubberBootableUSBWizardControl()
        {
            InitializeComponent();
        }

        [Import]
        private DriveScrubberBootableUSBWizardViewModel ViewModel
        {
            get { return DataContext as DriveScrubberBootableUSBWizardViewModel; }
            set { DataContext = value; }
        }
    }
}
