using System.ComponentModel.Composition;
using System.Windows.Controls;
using SM.Tools.Wizards.ViewModels;

namespace SM.Tools.Wizards
{
    /// <summary>
    /// Advanced Uninstaller: the installed programs, sorted, with uninstall and refresh (the toolbox opens it).
    /// </summary>
    [Export(SM.Tools.ToolsViewModel.AdvancedUninstallerViewName)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AdvancedUninstallerControl : UserControl
    {
        public AdvancedUninstallerControl()
        {
            InitializeComponent();
        }

        [Import]
        AdvancedUninstallerViewModel ViewModel
        {
            get { return DataContext as AdvancedUninstallerViewModel; }
            set { DataContext = value; }
        }
    }
}
