using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SMCommon;
using talnenia.Infrastructure;
using SystemMechanic.Dashboard;

namespace SystemMechanic
{
    /// <summary>
    /// The left menu (MenuRegion): each entry shows its screen. Dashboard and Antimalware go where the Shell's
    /// System Mechanic and SystemShield buttons go.
    /// </summary>
    [Export(typeof(MenuControlViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MenuControlViewModel : BindableBase
    {
        private const string ToolboxCleanViewName = "ToolboxCleanView";
        private const string ToolboxManageViewName = "ToolboxManageView";
        private const string ToolboxProtectViewName = "ToolboxProtectView";
        private const string ToolboxRecoverViewName = "ToolboxRecoverView";
        private const string FirewallViewName = "FirewallView";

        private IEventAggregator _eventAggregator;

        [ImportingConstructor]
        public MenuControlViewModel(IEventAggregator eventAggregator, ShellViewModel shellViewModel)
        {
            _eventAggregator = eventAggregator;

            DashboardCommand = shellViewModel.SystemMechanicCommand;
            AntimalwareCommand = shellViewModel.SystemShiledCommand;
            FirewallCommand = new DelegateCommand(() => Display(FirewallViewName, _eventAggregator.GetEvent<FirewallReportSelectedEvent>()));
            LiveBoostCommand = new DelegateCommand(() => AppContext.DisplayView(new ViewContext(SMConstants.LBRealTimeViewName, "", _eventAggregator.GetEvent<LBRealTimeSelectedEvent>(), 11), true));
            ToolboxCleanCommand = new DelegateCommand(() => Display(ToolboxCleanViewName, null));
            ToolboxManageCommand = new DelegateCommand(() => Display(ToolboxManageViewName, null));
            ToolboxProtectCommand = new DelegateCommand(() => Display(ToolboxProtectViewName, null));
            ToolboxRecoverCommand = new DelegateCommand(() => Display(ToolboxRecoverViewName, null));
        }

        public ICommand DashboardCommand { get; private set; }

        public ICommand AntimalwareCommand { get; private set; }

        public ICommand FirewallCommand { get; private set; }

        public ICommand LiveBoostCommand { get; private set; }

        public ICommand ToolboxCleanCommand { get; private set; }

        public ICommand ToolboxManageCommand { get; private set; }

        public ICommand ToolboxProtectCommand { get; private set; }

        public ICommand ToolboxRecoverCommand { get; private set; }

        private void Display(string viewName, ActivateViewEvent viewEvent)
        {
            AppContext.DisplayView(new ViewContext(viewName, "", viewEvent, 0), true);
        }
    }
}
