/*
 * WPF user control whose appearance is defined entirely in its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SM.Tools;


namespace SM.Tools.Images
{
    /// <summary>
    /// Interaction logic for DiskOptimizingAnimation.xaml
    /// </summary>
    public partial class DiskOptimizingAnimation : UserControl
    {
        public DiskOptimizingAnimation()
        {
            // Loads that markup into the control; without it nothing is displayed.
            InitializeComponent();
        }
    }
}
