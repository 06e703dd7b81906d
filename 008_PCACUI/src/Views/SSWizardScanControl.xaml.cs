/*
 * Hosts the wizard scan view. MEF creates a new instance for each import and sets the view model
 * into DataContext through a private imported property. A header size handler stops the name
 * column from being made narrower than 100 units.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SM.SystemShield.ViewModels;

namespace SM.SystemShield
{
    [Export("SSWizardScanControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SSWizardScanControl : UserControl
    {
        /// <summary>
        /// MEF sets this after the constructor runs, so XAML bindings resolve against the view
        /// model once imports are satisfied.
        /// </summary>
        [Import]
        private SSWizardScanViewModel ViewModel
        {
            get { return DataContext as SSWizardScanViewModel; }
            set { DataContext = value; }
        }

        public SSWizardScanControl()
        {
            InitializeComponent();
        }

        private void HandleNameColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            // Prevent the column from shrinking.
            if (sizeChangedEventArgs.NewSize.Width <= 100)
            {
                sizeChangedEventArgs.Handled = true;
                GridViewColumnHeader gridViewColumnHeader = (GridViewColumnHeader)sender;
                gridViewColumnHeader.Column.Width = 100;
            }
        }

    }
}
