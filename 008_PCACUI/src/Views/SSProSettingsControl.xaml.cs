using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SM.SystemShield.ViewModels;

namespace SM.SystemShield
{
    /// <summary>
    /// The SystemShield settings and exclusions; loads the settings each time it is shown
    /// </summary>
    [Export("SSProSettingsControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SSProSettingsControl : UserControl
    {
        [Import]
        private SSProSettingsViewModel ViewModel
        {
            get { return DataContext as SSProSettingsViewModel; }
            set { DataContext = value; }
        }

        public SSProSettingsControl()
        {
            InitializeComponent();
            Loaded += (sender, e) => ViewModel?.InitializeCommand.Execute(null);
        }

        private void ExitButtonClick(object sender, RoutedEventArgs e)
        {
            AppContext.ShowMainControl();
        }
    }
}
