using System.ComponentModel.Composition;
using System.Windows.Controls;
using SM.InternetSecurity.ViewModels;

namespace SM.InternetSecurity
{
    /// <summary>
    /// Interaction logic for FirewallControl.xaml
    /// </summary>
    [Export("FirewallView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FirewallControl : UserControl
    {
        [Import]
        private FirewallViewModel ViewModel
        {
            get { return DataContext as FirewallViewModel; }
            set { DataContext = value; }
        }

        public FirewallControl()
        {
            InitializeComponent();
        }
    }
}
