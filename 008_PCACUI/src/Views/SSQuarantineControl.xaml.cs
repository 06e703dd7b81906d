using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SM.SystemShield.ViewModels;

namespace SM.SystemShield
{
    /// <summary>
    /// The SystemShield quarantine; SSQuarantineSelectedEvent loads it
    /// </summary>
    [Export("SSQuarantineControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SSQuarantineControl : UserControl
    {
        [Import]
        private SSQuarantineViewModel ViewModel
        {
            get { return DataContext as SSQuarantineViewModel; }
            set { DataContext = value; }
        }

        public SSQuarantineControl()
        {
            InitializeComponent();
        }

        private void HandleColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            // the column title names the sort
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header != null && header.Column != null && header.Column.Header is string)
            {
                ViewModel.SortHandler((string)header.Column.Header);
            }
        }
    }
}
