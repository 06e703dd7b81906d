using System.ComponentModel.Composition;

namespace SystemMechanic.Dashboard
{
    /// <summary>
    /// Interaction logic for OverviewView.xaml
    /// </summary>
    [Export("OverviewView")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class OverviewView
    {
        [Import]
        private OverviewViewModel ObjectVM
        {
            get { return DataContext as OverviewViewModel; }
            set { DataContext = value; }
        }

        public OverviewView()
        {
            InitializeComponent();
        }
    }
}
