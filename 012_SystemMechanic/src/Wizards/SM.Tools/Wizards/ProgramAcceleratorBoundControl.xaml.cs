using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using SM.PrivacySDK.Engine.Shell;
using SM.PrivacySDK.Engine.Stopwatch;

namespace SM.Tools.Wizards
{
    /// <summary>
    /// Interaction logic for ProgramAcceleratorBoundControl.xaml
    /// </summary>
    public partial class ProgramAcceleratorBoundControl
    {


        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramAcceleratorBoundControl"/> class.
        /// </summary>
        public ProgramAcceleratorBoundControl()
        {
            // Loads the XAML markup; elements named in it stay null until this call returns.
            InitializeComponent();
        }


    }
}
