/*
 * Hosts the Privacy Guardian tracks view in MainRegion, bound to an imported PGTracksViewModel,
 * and keeps whitelist combo boxes from holding a selection.
 */
namespace SM.PrivacyGuardian.Views
{
    #region Name Spaces

    using talnenia.Infrastructure;
    using SM.PrivacyGuardian.ViewModels;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    #endregion

    [Export("PrivacyGuardianTracksView")]
    [ViewExport(RegionName = "MainRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PGTracksControl : UserControl
    {
        public PGTracksControl()
        {
            InitializeComponent();
        }

        #region - Private Methods -

        /// <summary>
        /// Clearing SelectedIndex after each pick lets the same item be chosen again; the reset
        /// raises SelectionChanged once more, and the -1 check ends that second call.
        /// </summary>
        private void OnWhitlistSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedCombobox = sender as ComboBox;
            if (selectedCombobox == null || selectedCombobox.SelectedIndex == -1) return;

            selectedCombobox.SelectedIndex = -1;
        }

        #endregion

        /// <summary>
        /// Set by MEF after construction; the view model becomes the DataContext, and the getter
        /// returns null if DataContext holds another type.
        /// </summary>
        [Import]
        private PGTracksViewModel ViewModel
        {
            set
            {
                DataContext = value;

            }
            get { return DataContext as PGTracksViewModel; }
        }
    }
}
