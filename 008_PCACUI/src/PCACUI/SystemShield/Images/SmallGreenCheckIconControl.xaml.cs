using System.Windows.Controls;

namespace SM.SystemShield.Images
{
    /// <summary>
    /// Interaction logic for SmallGreenCheckIconControl.xaml
    /// </summary>
    public partial class SmallGreenCheckIconControl
    {

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SmallGreenCheckIconControl()
        {
            // Loads the icon's XAML; code using named parts must come after this.
            InitializeComponent();
        }
    }
}
