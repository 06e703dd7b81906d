using System.ComponentModel.Composition;
using System.Windows.Controls;
using SM.Reports.ViewModels;

namespace SM.Reports
{
    /// <summary>
    /// Interaction logic for SafetyNetControl.xaml
    /// </summary>
    [Export("SafetyNetControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SafetyNetControl : UserControl
    {
        [Import]
        private SafetyNetViewModel ViewModel
        {
            get { return DataContext as SafetyNetViewModel; }
            set { DataContext = value; }
        }

        public SafetyNetControl()
        {
            InitializeComponent();
        }
    }
}
