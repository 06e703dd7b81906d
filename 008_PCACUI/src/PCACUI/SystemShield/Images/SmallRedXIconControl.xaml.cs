using System.Windows.Controls;

namespace SM.SystemShield.Images
{
    /// <summary>
    /// Interaction logic for SmallRedXIconControl.xaml
    /// </summary>
    public partial class SmallRedXIconControl 
    {

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SmallRedXIconControl()
        {
            // Loads the icon's XAML; named elements are null before this call returns.
            InitializeComponent();
        }
    }
}
