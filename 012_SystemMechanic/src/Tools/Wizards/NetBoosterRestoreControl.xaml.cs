/*
 * WPF user control exported through MEF as "NetBoosterRestoreView", with a fresh instance per
 * import; MEF injects its view model, which becomes the DataContext that the XAML bindings read.
 */
using System.ComponentModel.Composition;
using SM.Tools.Wizards.ViewModels;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows;

namespace SM.Tools.Wizards
{
    /// <summary>
    /// Interaction logic for NetBoosterRestoreControl.xaml
    /// </summary>    
    [Export("NetBoosterRestoreView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NetBoosterRestoreControl : UserControl
    {
        public NetBoosterRestoreControl()
        {
            InitializeComponent();
        }        

        /// <summary>
        /// MEF sets this import after construction, so bindings see the view model only then; the
        /// getter yields null if DataContext holds another type.
        /// </summary>
        [Import]
        NetBoosterRestoreViewModel ViewModel
        {
            get { return DataContext as NetBoosterRestoreViewModel; }
            set { DataContext = value; }
        }

    
    }

}
