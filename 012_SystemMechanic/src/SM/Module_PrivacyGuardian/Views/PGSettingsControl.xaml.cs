/*
 * Hosts the Privacy Guardian settings view in the PG_Settings region, creating a new instance per
 * request, bound to an imported PGSettingsViewModel.
 */
namespace SM.PrivacyGuardian.Views
{
    #region Namespaces

    using talnenia.Infrastructure;
    using SM.PrivacyGuardian.ViewModels;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    
    #endregion

    [Export("PrivacyGuardianSettingsView")]
    [ViewExport(RegionName = "PG_Settings")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PGSettingsControl : UserControl
    {
        public PGSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction, making the view model the DataContext; the
        /// getter returns null if DataContext later holds another type.
        /// </summary>
        [Import]
        private PGSettingsViewModel ViewModel
        {
            set
            {
                DataContext = value;

            }
            get { return DataContext as PGSettingsViewModel; }
        }
    }
}
