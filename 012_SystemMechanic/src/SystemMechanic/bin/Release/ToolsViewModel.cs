using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SM.SystemShield.ViewModels;
using SM.Tools.Wizards.ViewModels;
using SMCommon;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;

namespace SM.Tools
{
    /// <summary>
    /// The toolbox pages (Clean, Manage, Protect, Recover): each section button opens its tool.
    /// </summary>
    [Export(typeof(ToolsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToolsViewModel : BindableBase
    {
        public const string AdvancedUninstallerViewName = "AdvancedUninstallerView";
        public const string DriveScrubberBootableUSBWizardViewName = "DriveScrubberBootableUSBWizardControl";

        private IEventAggregator _eventAggregator;
        private AdvancedUninstallerViewModel _advancedUninstaller;

        [ImportingConstructor]
        public ToolsViewModel(IEventAggregator eventAggregator, AdvancedUninstallerViewModel advancedUninstaller)
        {
            _eventAggregator = eventAggregator;
            _advancedUninstaller = advancedUninstaller;

            ToolWizardCommand = new DelegateCommand<object>(ToolWizardClicked);
            AdvancedUninstallerCommand = new DelegateCommand(AdvancedUninstallerClicked);
            SystemShieldCommand = new DelegateCommand(() => Display(SMConstants.AntiMalwareProViewName, SMConstants.AntiMalwareProContent, _eventAggregator.GetEvent<AntiMalwareProSelectedEvent>(), 0));
            SystemShieldHistoryCommand = new DelegateCommand(() => Display(SMConstants.AntiMalwareReportViewName, SMConstants.AntiMalwareProContent, _eventAggregator.GetEvent<AntiMalwareReportSelectedEvent>(), 0));
            DriveScrubberCommand = new DelegateCommand(() => Display(SMConstants.DriveScrubberWipeWizardViewName, SMConstants.DriveScrubberContent, _eventAggregator.GetEvent<DriveScrubberWipeWizardSelectedEvent>(), 0));
            DriveScrubberBootUSBCommand = new DelegateCommand(() => Display(DriveScrubberBootableUSBWizardViewName, SMConstants.DriveScrubberContent, _eventAggregator.GetEvent<DriveScrubberBootableUSBWizardSelectedEvent>(), 0));
            PrivacyShieldCommand = new DelegateCommand(() => Display(SMConstants.PrivacyShieldViewName, "", _eventAggregator.GetEvent<PrivacyShieldSelectedEvent>(), 1));
            SearchAndRecoverCommand = new DelegateCommand(() => Display(SMConstants.SearchRecoverViewName, SMConstants.SearchRecoverContent, _eventAggregator.GetEvent<SearchRecoverySelectedEvent>(), 0));
            OptionsCommand = new DelegateCommand(() => Display(SMConstants.SMOptionsViewName, "", _eventAggregator.GetEvent<OptionsSelectedEvent>(), 0));
            IncineratorCommand = new DelegateCommand(IncineratorClicked);
            CloseDialogCommand = new DelegateCommand(() => IncineratorInstalledDialogVisible = false);
            WindowsToolCommand = new DelegateCommand<string>(WindowsToolClicked);
        }

        #region Commands

        /// <summary>
        /// The analyze/repair wizard of the tool whose id is the parameter (PC, Internet, Windows, Registry cleanup,
        /// Security Optimizer)
        /// </summary>
        public ICommand ToolWizardCommand { get; private set; }
        public ICommand AdvancedUninstallerCommand { get; private set; }
        public ICommand SystemShieldCommand { get; private set; }
        public ICommand SystemShieldHistoryCommand { get; private set; }
        public ICommand DriveScrubberCommand { get; private set; }
        public ICommand DriveScrubberBootUSBCommand { get; private set; }
        public ICommand PrivacyShieldCommand { get; private set; }
        public ICommand SearchAndRecoverCommand { get; private set; }
        public ICommand OptionsCommand { get; private set; }
        public ICommand IncineratorCommand { get; private set; }
        public ICommand CloseDialogCommand { get; private set; }

        /// <summary>
        /// The Windows tool named by the parameter (System Restore, its settings, Reset this PC, troubleshooting,
        /// all control panel tasks)
        /// </summary>
        public ICommand WindowsToolCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// The SystemShield dashboard's view model: the Protect page's folder scan, settings and quarantine are its commands
        /// </summary>
        [Import]
        public AntiMalwareProViewModel SystemShield { get; set; }

        private bool _incineratorInstalledDialogVisible;
        public bool IncineratorInstalledDialogVisible
        {
            get { return _incineratorInstalledDialogVisible; }
            set { SetProperty(ref _incineratorInstalledDialogVisible, value); }
        }

        #endregion

        private void Display(string viewName, string content, ActivateViewEvent viewEvent, int payload)
        {
            AppContext.DisplayView(new ViewContext(viewName, content, viewEvent, payload), true);
        }

        private void ToolWizardClicked(object toolId)
        {
            _eventAggregator.GetEvent<WizardSelectedEvent>().Publish(Convert.ToInt32(toolId));
        }

        private void AdvancedUninstallerClicked()
        {
            Display(AdvancedUninstallerViewName, "", null, 0);
            _advancedUninstaller.Init(ToolEnum.AdvancedUninstaller);
        }

        private void IncineratorClicked()
        {
            try
            {
                IncineratorInstalledDialogVisible = new Incinerator().EnableIncinerator(true);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
        }

        private void WindowsToolClicked(string command)
        {
            try
            {
                Process.Start(new ProcessStartInfo(command) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
        }
    }
}
