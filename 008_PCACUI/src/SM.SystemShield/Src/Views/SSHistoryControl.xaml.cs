/*
 * A WPF user control that MEF exports under two contract names, with a new instance for each
 * import. Its imported view model becomes its DataContext, and a column-header handler keeps a
 * grid column wider than 100.
 */
using SM.SystemShield.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using talnenia.Controller;
namespace SM.SystemShield
{
	/// <summary>
	/// Interaction logic for SSHistoryControl.xaml
	/// </summary>
    [Export("SSHistoryControl"), Export("AntiMalwareReportView"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SSHistoryControl : UserControl
    {
        public SSHistoryControl()
        {
            InitializeComponent();
        }
        #region Properties
        /// <summary>
        /// MEF sets this property, and the setter writes straight into DataContext so the XAML
        /// bindings see the view model. The getter returns null if DataContext holds anything else.
        /// </summary>
        [Import] private SSHistoryViewModel ViewModel { get { return this.DataContext as SSHistoryViewModel; } set { this.DataContext = value; } }
        #endregion
        #region Private Event Functions

        private void HandleNameColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            // A header resized to 80, or to exactly 100, has its column width set back to 100.
            if (sizeChangedEventArgs.NewSize.Width <= 100)
            {
                sizeChangedEventArgs.Handled = true;
                ((GridViewColumnHeader)sender).Column.Width = 100d;
            }
        }
        #endregion
    }
}
