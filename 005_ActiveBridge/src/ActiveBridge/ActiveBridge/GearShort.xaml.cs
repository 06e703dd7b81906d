/*
 * Code-behind for a user control that only loads its XAML-defined content and has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using talnenia.Common;

namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// Interaction logic for GearShort.xaml
    /// </summary>
    public partial class GearShort : UserControl
    {
        public GearShort()
        {
            this.InitializeComponent();
        }
    }
}
