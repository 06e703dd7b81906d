/*
 * Code-behind for the browsers view. MEF creates a new instance for each request and exports it to
 * the main region.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using talnenia.Infrastructure;
using SM.PrivacyGuardian.ViewModels;

namespace SM.PrivacyGuardian.Views
{
    [ViewExport(RegionName = "MainRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PrivacyGuardianBrowsersView")]
    public partial class PGBrowsersControl : UserControl
    {
        public PGBrowsersControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This private import is set by MEF after construction, and it becomes the data context
        /// for the view's bindings.
        /// </summary>
        [Import]
        private PGBrowsersViewModel ViewModel
        {
            get { return DataContext as PGBrowsersViewModel; }
            set { DataContext = value; }
        }
    }
}
