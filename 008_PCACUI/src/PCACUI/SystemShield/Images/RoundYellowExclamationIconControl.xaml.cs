using System.Windows.Controls;

namespace SM.SystemShield.Images
{
    /// <summary>
    /// Interaction logic for RoundYellowExclamationIconControl.xaml
    /// </summary>
    public partial class RoundYellowExclamationIconControl 
    {

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RoundYellowExclamationIconControl()
        {
            // Loads the icon's XAML markup; any code touching named elements belongs after it.
            InitializeComponent();
        }
    }
}
