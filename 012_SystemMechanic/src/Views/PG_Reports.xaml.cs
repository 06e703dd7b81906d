/*
 * Code-behind for the reports view. It is a non-shared MEF part that is exported to the main
 * region.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using talnenia.Infrastructure;
using SM.PrivacyGuardian.ViewModels;

namespace SM.PrivacyGuardian.Views
{
    [Export("PrivacyGuardianReportsView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExport(RegionName = "MainRegion")]
    public partial class PGReportsControl : UserControl
    {
        public PGReportsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This binds to the dashboard view model type rather than a reports-specific one, and MEF
        /// sets it after construction.
        /// </summary>
        [Import]
        private PGDashboardViewModel ViewModel
        {
            get { return DataContext as PGDashboardViewModel; }
            set { DataContext = value; }
        }
    }
}
