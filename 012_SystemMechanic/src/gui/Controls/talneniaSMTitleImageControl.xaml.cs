/*
 * Code-behind for a title image control; its constructor only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using talnenia.UIResources;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Interaction logic for talneniaSMTitleImageControl.xaml
    /// </summary>
    public partial class talneniaSMTitleImageControl : UserControl {
        public talneniaSMTitleImageControl()
        {
            // Builds the control's visual tree from its markup.
            InitializeComponent();
        }
    }
}
