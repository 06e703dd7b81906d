/*
 * Code-behind for the SafetyNet large-icon user control, whose constructor only loads the
 * component defined in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using talnenia.Resources.Resources;

namespace SM.Reports
{
    // <summary>
    // Interaction logic for SaftyNetLargeIconControl.xaml
    // </summary>
    public partial class SaftyNetLargeIconControl : UserControl
    {
        public SaftyNetLargeIconControl()
        {
            InitializeComponent();
        }
    }
}
