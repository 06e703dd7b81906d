/*
 * A WPF user control exported through MEF as a new instance per request, with an imported view
 * model as its DataContext.
 */
using talnenia.Infrastructure;
using SM.PrivacyGuardian.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace SM.PrivacyGuardian
{
    /// <summary>
    /// Interaction logic for PGDashboardControl.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PrivacyGuardianDashboardView")]
    [ViewExport(RegionName = "MainRegion")]
    public partial class PGDashboardControl : UserControl
    {
        /// <summary>
        /// MEF sets this after construction, and the setter stores it as the DataContext that the
        /// XAML bindings read.
        /// </summary>
        [Import]
        private PGDashboardViewModel ViewModel { get { return DataContext as PGDashboardViewModel; } set { DataContext = value; } }

        public PGDashboardControl()
        {
            this.InitializeComponent();
        }
    }
}
