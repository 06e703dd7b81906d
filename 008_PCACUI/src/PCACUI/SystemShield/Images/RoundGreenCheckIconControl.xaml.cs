using System.Windows.Controls;

namespace SM.SystemShield.Images
{
    /// <summary>
    /// Interaction logic for RoundGreenCheckIconControl.xaml
    /// </summary>
    public partial class RoundGreenCheckIconControl
    {

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RoundGreenCheckIconControl()
        {
            // Loads the icon's XAML; code using named parts must come after this.
            InitializeComponent();
        }
    }
}
