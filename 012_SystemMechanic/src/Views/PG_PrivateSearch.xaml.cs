/*
 * Code-behind for the private search view. MEF creates a separate instance per request and targets
 * it at the main region.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using talnenia.Infrastructure;
using SM.PrivacyGuardian.ViewModels;

namespace SM.PrivacyGuardian.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PrivacyGuardianPrivateSearchView")]
    [ViewExport(RegionName = "MainRegion")]
    public partial class PGPrivateSearchControl : UserControl
    {
        public PGPrivateSearchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this private import after the constructor, setting the data context the XAML
        /// bindings resolve against.
        /// </summary>
        [Import]
        private PGPrivateSearchViewModel ViewModel
        {
            get { return DataContext as PGPrivateSearchViewModel; }
            set { DataContext = value; }
        }
    }
}
