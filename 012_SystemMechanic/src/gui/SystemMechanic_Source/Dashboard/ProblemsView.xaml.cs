/*
 * Code-behind for a MEF-shared view: the imported view model becomes its DataContext, and key
 * presses previewed in the hints browser are swallowed.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Newtonsoft.Json;

namespace SystemMechanic.Dashboard
{
    /// <summary>
    /// Interaction logic for ProblemsView.xaml
    /// </summary>
    [Export("ProblemsView")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ProblemsView
    {

        #region private variables

        /// <summary>
        /// Stored only as DataContext; the getter returns null if DataContext holds another type.
        /// </summary>
        [Import]
        private OverviewViewModel ObjectVM
        {
            get { return DataContext as OverviewViewModel; }
            set { DataContext = value; }
        }

        public ProblemsView()
        {
            InitializeComponent();
        }

        private void ProblemPageHintsAndTipsBrowser_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling the preview stops every key from reaching the browser.
            e.Handled = true;
        }


        #endregion
    }
}
