using System.ComponentModel.Composition;

namespace SystemMechanic.Dashboard
{
    /// <summary>
    /// Interaction logic for AnalyzeView.xaml
    /// </summary>
    [Export(Constants.ANALYZE_VIEW)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class AnalyzeView
    {
        [Import]
        private OverviewViewModel ObjectVM
        {
            get { return DataContext as OverviewViewModel; }
            set { DataContext = value; }
        }

        public AnalyzeView()
        {
            InitializeComponent();
        }
    }
}
