using System.Windows.Controls;

namespace SM.SystemShield.Images
{
    /// <summary>
    /// Interaction logic for RoundRedExclamationIconControl.xaml
    /// </summary>
    public partial class RoundRedExclamationIconControl 
    {

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RoundRedExclamationIconControl()
        {
            // Loads the icon's XAML; named elements are null before this call returns.
            InitializeComponent();
        }
    }
}
