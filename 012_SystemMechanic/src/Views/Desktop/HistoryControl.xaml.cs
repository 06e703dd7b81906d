using System.ComponentModel.Composition;
using System.Windows.Controls;
using SM.Reports.ViewModels;

namespace SM.Reports
{
    /// <summary>
    /// Interaction logic for HistoryControl.xaml
    /// </summary>
    [Export("HistoryView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class HistoryControl : UserControl
    {
        [Import]
        private HistoryViewModel ViewModel
        {
            get { return DataContext as HistoryViewModel; }
            set { DataContext = value; }
        }

        public HistoryControl()
        {
            InitializeComponent();
        }
    }
}
