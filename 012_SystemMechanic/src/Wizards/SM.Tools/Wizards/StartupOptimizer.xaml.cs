/*
 * Code-behind for the startup optimizer view, exported through MEF with a new instance for each
 * import and given its view model as DataContext by a property import. Size-change handlers on the
 * grid view column headers keep each column at a minimum width. A header click passes the header's
 * text to the view model's sort handler, and any exception is logged rather than thrown.
 */
using System;
using System.ComponentModel.Composition;
using System.ServiceProcess;
using System.Windows;
using SM.Tools.Wizards.ViewModels;
using talnenia.Common;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Logging;
using System.Windows.Controls;

namespace SM.Tools.Wizards
{
    /// <summary>
    /// Startup Optimizer Control for the UI
    /// </summary>
    [Export("StartupOptimizerView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StartupOptimizerControl
    {
        public StartupOptimizerControl()
        {
            InitializeComponent();
        }

        [Import]
        private StartupOptimizerViewModel ViewModel
        {
            get
            {
                return DataContext as StartupOptimizerViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// When a resize would make the column 100 or narrower, the event is marked handled and the
        /// width is set back to 100; for example, a drag to 80 leaves it at 100.
        /// </summary>
        private void HandleNameColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (sizeChangedEventArgs.NewSize.Width <= 100)
            {
                sizeChangedEventArgs.Handled = true;
                (sender as GridViewColumnHeader).Column.Width = 100;
            }
        }

        private void HandleCommunityColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (sizeChangedEventArgs.NewSize.Width <= 180)
            {
                sizeChangedEventArgs.Handled = true;
                (sender as GridViewColumnHeader).Column.Width = 180;
            }
        }

        private void HandleImportanceColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (sizeChangedEventArgs.NewSize.Width <= 120)
            {
                sizeChangedEventArgs.Handled = true;
                (sender as GridViewColumnHeader).Column.Width = 120;
            }
        }

        private void HandleStatusColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (sizeChangedEventArgs.NewSize.Width <= 230)
            {
                sizeChangedEventArgs.Handled = true;
                (sender as GridViewColumnHeader).Column.Width = 230;
            }
        }

        /// <summary>
        /// Uses the same 120 floor as the importance handler but is not tied to a named column.
        /// </summary>
        private void HandleColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (sizeChangedEventArgs.NewSize.Width <= 120)
            {
                sizeChangedEventArgs.Handled = true;
                (sender as GridViewColumnHeader).Column.Width = 120;
            }
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader _headerClicked = e.OriginalSource as GridViewColumnHeader;
                // Clicks that bubble up from elements other than a header carry a different
                // OriginalSource and are ignored.
                if (_headerClicked == null) return;

                // the column header that was just clicked. 
                string _lastHeaderClicked = _headerClicked.Content.ToString();

                SortDirection _dir = SortDirection.Ascending;
                // The header's displayed text is the sort key, so the keys the view model expects
                // must match the header content.
                _dir = ViewModel.SortHandler(_lastHeaderClicked);
            }
            catch (Exception exception)
            {
                // Any failure, including a null header Content, is logged under this method's name
                // and does not propagate.
                Logging.Log(CommonUtil.GetCurrentMethodName(), exception, Category.Exception, Priority.None, true);
            }
        }
    }
}
