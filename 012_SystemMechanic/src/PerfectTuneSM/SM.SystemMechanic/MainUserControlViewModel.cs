/*
 * Acts as the single view model behind the main screen. It subscribes to Prism aggregator events,
 * exposes commands and bool flags that the view binds to for its overlays, and forwards user
 * actions to static helpers such as SystemShieldUtil, ABridgeMode and EntitlementController. A
 * MessagingServer runs on a background thread, and each message it delivers goes through
 * RouteResponse, which reloads settings, republishes aggregator events and queues view switches
 * onto the WPF dispatcher. The engine install is tracked by InstallingAVEngine, which is set when
 * the install starts and cleared when SystemShieldInstalledEvent arrives. AppCloseEvent and
 * Dispose both close the server.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using Settings = talnenia.Common.Settings;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Shell;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Exported to MEF as a shared part, so the container hands out one instance and the
    /// subscriptions made in the constructor are made once per container.
    /// </summary>
    [Export(typeof(MainUserControlViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MainUserControlViewModel : BindableBase, IDisposable
    {

        private IWindowFactory _windowFactory;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Created in the constructor and kept for the life of the instance. StartServer runs on
        /// the thread started by StartMessagingServer, while CloseServer is called from
        /// OnAppCloseEvent and Dispose.
        /// </summary>
        private MessagingServer _messagingServer;

        private bool _restartRequired;
        private bool _installOnAnotherComputer;
        private InstallOnAnotherComputerViewModel _installOnAnotherComputerVM;
        private bool _showFirstProRunPrompt;
        private bool _showOtherAVsFound;
        private bool _installingAVEngine;
        private bool _restartRequiredToInstallAVEngine;
        private string _listOfConficAVs;
        /// <summary>
        /// Last licence fingerprint built by ProductState. OnEntitlementUpdated compares against it
        /// so that ProductChangedHandler runs only when the fingerprint changes.
        /// </summary>
        private string _productState;

        [ImportingConstructor]
        public MainUserControlViewModel(IEventAggregator eventAggregator, [Import(typeof(IWindowFactory))]WindowFactory windowFactory)
        {
            // Fields are reset to defaults here and then assigned from the injected services
            // below. The windowFactory parameter is typed as the concrete WindowFactory but is
            // imported under the IWindowFactory contract.
            _windowFactory = null;
            _eventAggregator = null;
            _messagingServer = new MessagingServer();
            _restartRequired = false;
            _installOnAnotherComputer = false;
            _showFirstProRunPrompt = false;
            _showOtherAVsFound = false;
            _installingAVEngine = false;
            _restartRequiredToInstallAVEngine = false;

            _windowFactory = windowFactory;
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<ABControllerActionEvent>().Subscribe(ABControllerActionHandler);
            _eventAggregator.GetEvent<InstallOnAnotherComputerSelectedEvent>().Subscribe(InstallOnAnotherComputerClick);
            _eventAggregator.GetEvent<AppCloseEvent>().Subscribe(OnAppCloseEvent);
            // The baseline fingerprint is taken before the EntitlementUpdatedEvent subscription on
            // the next line, so the first update is compared against the state at construction
            // rather than against null.
            _productState = ProductState();
            _eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(id => OnEntitlementUpdated());
            // A static CLR event rather than an aggregator event. Each time it fires, the handler
            // re-checks whether a restart is pending.
            GlobalSDKEvents.WindowsUpdatedEvent += OnWindowsUpdatedEvent;
            _eventAggregator.GetEvent<ActiveCareSchedulerEvent>().Subscribe(ShowActiveCareWindow);

            // SS event
            _eventAggregator.GetEvent<InstallSystemShieldEvent>().Subscribe(InstallSSEvent);
            _eventAggregator.GetEvent<SystemShieldInstalledEvent>().Subscribe(SSInstalledEvent);
            _eventAggregator.GetEvent<FistTimeSystemShieldInstallEvent>().Subscribe(FirstTimeInstallSS);
            _eventAggregator.GetEvent<SystemShieldAVConflictEvent>().Subscribe(AVConflictHandler);

            // Each DelegateCommand wraps a parameterless handler with no can-execute check, so the
            // bound control stays enabled.
            CloseButtonCommand = new DelegateCommand(CloseButtonClick);
            InstallSSCommand = new DelegateCommand(InstallSS);
            DontInstallSSCommand = new DelegateCommand(DontInstallSSClick);
            ConfirmedSSInstallCommand = new DelegateCommand(ConfirmedInstallSSClick);
            OKConflictCommand = new DelegateCommand(OKConflictClick);
            RestartExitButtonCommand = new DelegateCommand(RestartExitButtonClicked);
            RestartNowButtonCommand = new DelegateCommand(RestartNowButtonClicked);
            RestartExitSSButtonCommand = new DelegateCommand(RestartExitSSButtonClicked);

            // Check if Windows is updating and the reboot is required
            CheckRestartRequiredWindowsUpdated();

            // Started last, after _eventAggregator is assigned, because RouteResponse publishes
            // through the aggregator when a message arrives.
            StartMessagingServer();
        }

        #region WindowsUpdated Event
        /// <summary>
        /// Logs the tool id and re-runs the update check. The id itself does not affect the
        /// outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowsUpdatedEvent(ToolEnum toolId)
        {
            Logging.Log("OnWindowsUpdatedEvent toolId : " + toolId.ToString(), Category.Info, Priority.Low);
            CheckRestartRequiredWindowsUpdated();
        }

        #endregion

        #region Public Properties

        public ICommand CloseButtonCommand { get; set; }

        public ICommand SMScanCommand { get; set; }

        public ICommand ActivateCommand { get; set; }

        /// <summary>
        /// Install SS
        /// </summary>
        public ICommand InstallSSCommand { get; set; }

        /// <summary>
        /// No thanks
        /// </summary>
        public ICommand DontInstallSSCommand { get; set; }

        /// <summary>
        /// Confirmation Install SS
        /// </summary>
        public ICommand ConfirmedSSInstallCommand { get; set; }

        public ICommand OKConflictCommand { get; set; }

        public ICommand RestartExitButtonCommand { get; set; }

        public ICommand RestartNowButtonCommand { get; set; }

        public ICommand RestartExitSSButtonCommand { get; set; }

        #endregion

        #region System Shield Events

        /// <summary>
        /// Aggregator handler for InstallSystemShieldEvent. The id payload is ignored, and the same
        /// path as InstallSSCommand is taken.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstallSSEvent(int id)
        {
            InstallSS();
        }

        #endregion

        #region Restart Now Event
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestartNowButtonClicked()
        {
            // The argument string is passed unchanged to CommonUtil.StartShutDown. Unlike the
            // restart-exit command, the application itself is not closed here.
            CommonUtil.StartShutDown("/r /t 1");
        }
        #endregion

        #region Restart Exit Event
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestartExitButtonClicked()
        {
            // Publishing AppCloseEvent reaches this instance's own OnAppCloseEvent. The messaging
            // server is therefore closed before the WPF application shuts down and
            // Environment.Exit ends the process with code 0.
            if (_eventAggregator != null)
                _eventAggregator.GetEvent<AppCloseEvent>().Publish("1");
            Application.Current.Shutdown(0);
            Environment.Exit(0);
        }
        #endregion

        #region RestartRequired - WindowsUpdated
        /// <summary>
        /// Only ever raises RestartRequired. When no update is in progress it returns without
        /// clearing a flag set earlier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckRestartRequiredWindowsUpdated()
        {
            if (!CommonUtil.IsWindowsUpdating())
            {
                return;
            }

            RestartRequired = true;
        }
        #endregion

        #region SS First time run

        /// <summary>
        /// Raises the install prompt and, in the same step, sets the ShowInstallSystemShieldDialog
        /// user setting to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FirstTimeInstallSS(int id)
        {
            IsFirstProRunPrompt = true;
            Settings.UserData.ShowInstallSystemShieldDialog = false;
        }

        #endregion SS First time run

        #region AntiVirus Confilct Handling

        /// <summary>
        /// Reads the conflicting products from WscApi before raising IsOtherAVsFound, so the bound
        /// list is filled when the overlay appears. OKConflictClick only hides the overlay and
        /// leaves the list in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AVConflictHandler(int id)
        {
            ListOfConflictingAVs = WscApi.GetConflictingAVorAS();
            IsOtherAVsFound = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OKConflictClick()
        {
            IsOtherAVsFound = false;
        }

        #endregion AntiVirus Confilct Handling

        #region Combined Events
        /// <summary>
        /// Prompt path: hides the first-run prompt, then starts the engine install exactly as the
        /// confirmation command does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstallSS()
        {
            IsFirstProRunPrompt = false;
            ConfirmedInstallSSClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DontInstallSSClick()
        {
            IsFirstProRunPrompt = false;
        }

        /// <summary>
        /// Sets InstallingAVEngine before calling InstallAVEngine, so the progress flag is up
        /// during the call. It stays up until SSInstalledEvent clears it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfirmedInstallSSClick()
        {
            InstallingAVEngine = true;
            SystemShieldUtil.InstallAVEngine();
        }

        /// <summary>
        /// Clears the progress flag for any id. In this file RouteResponse publishes 0 for
        /// AVInstalled and 1 for AVInstallFailed, and only id 1 raises
        /// RestartRequiredToInstallAVEngine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SSInstalledEvent(int id)
        {
            InstallingAVEngine = false;
            if (id == 1)   // Rebooting
            {
                RestartRequiredToInstallAVEngine = true;
            }
        }
        #endregion

        #region RestartExitSS
        /// <summary>
        /// Only hides the engine-install restart notice. No shutdown or exit is started here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestartExitSSButtonClicked()
        {
            RestartRequiredToInstallAVEngine = false;
        }

        #endregion

        /// <summary>
        /// What ProductChangedHandler reads of the licence
        /// </summary>
        private static string ProductState()
        {
            // Joins the three entitlement flags with commas. For example, flags true, false, false
            // give "True,False,False".
            return string.Join(",", EntitlementController.IsSystemShield, EntitlementController.IsFreeProduct, EntitlementController.IsServiceExpired);
        }

        /// <summary>
        /// The product changed, not only re-validated: a re-validation leaves the user's protection choices alone
        /// </summary>
        private void OnEntitlementUpdated()
        {
            // Example: if IsFreeProduct goes from True to False while the other flags hold,
            // "True,True,False" becomes "True,False,False". The strings differ, so the new one is
            // stored and ProductChangedHandler runs once. An update with unchanged flags does
            // nothing.
            string state = ProductState();
            if (state != _productState)
            {
                _productState = state;
                ProductChangedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called only from OnEntitlementUpdated in this file. Neither sender nor e is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProductChangedHandler(object sender, EventArgs e)
        {
            // Scheduled tasks are verified on every product change, before any engine work.
            InfrastructureUtils.VerifyScheduledTasks();

            if (EntitlementController.IsSystemShield)
            {
                // IsAVInstalled is queried after UpdateToPro, so the checks below see the engine
                // state as that call left it.
                SystemShieldUtil.UpdateToPro();
            }

            // When the product is entitled but no engine is installed, the install prompt is
            // raised rather than installing directly.
            if (EntitlementController.IsSystemShield && !SystemShieldUtil.IsAVInstalled())
            {
                IsFirstProRunPrompt = true;
            }


            // When the product is no longer entitled but an engine is present, the engine is
            // removed. Because this branch requires IsSystemShield to be false, it never acts
            // together with the two branches above.
            if (!EntitlementController.IsSystemShield && SystemShieldUtil.IsAVInstalled())
            {
                SystemShieldUtil.UnInstallAVEngine();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ABControllerActionHandler(ABControllerAction aBControllerAction)
        {
            // Each of three groups sets the three ABridgeMode flags and then calls RunMode.
            // CheckForUpdate bypasses the flags, and any action not listed falls through with no
            // effect.
            switch (aBControllerAction)
            {
                case ABControllerAction.About:
                case ABControllerAction.AboutFree:
                    ABridgeMode.ShowAboutScreen = true;
                    ABridgeMode.ShowActivationScreen = false;
                    ABridgeMode.IsFree = false;
                    ABridgeMode.RunMode();
                    break;
                case ABControllerAction.ActivationAvailable:
                case ABControllerAction.ActivationFree:
                    ABridgeMode.ShowAboutScreen = false;
                    ABridgeMode.ShowActivationScreen = true;
                    ABridgeMode.IsFree = true;
                    ABridgeMode.RunMode();
                    break;
                // Leaves ShowAboutScreen, ShowActivationScreen and IsFree as an earlier action set
                // them.
                case ABControllerAction.CheckForUpdate:
                    ABridgeMode.CheckForUpdate();
                    break;
                case ABControllerAction.EnterSerial:
                case ABControllerAction.ActiveNow:
                case ABControllerAction.ActivationPaid:
                    ABridgeMode.ShowAboutScreen = false;
                    ABridgeMode.ShowActivationScreen = true;
                    ABridgeMode.IsFree = false;
                    ABridgeMode.RunMode();
                    break;
                // Sets the same flag values as the ActivationAvailable/ActivationFree group.
                case ABControllerAction.SupportSmartEntry:
                case ABControllerAction.ActivationRestricted:
                    ABridgeMode.ShowAboutScreen = false;
                    ABridgeMode.ShowActivationScreen = true;
                    ABridgeMode.IsFree = true;
                    ABridgeMode.RunMode();
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstallOnAnotherComputerClick(int obj)
        {
            // A fresh child view model is built on each selection, replacing any earlier one,
            // before the overlay flag is raised. The int payload is ignored.
            InstallOnAnotherComputerVM = new InstallOnAnotherComputerViewModel(_eventAggregator);
            InstallOnAnotherComputer = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowActiveCareWindow(int toolId)
        {
            // Opens the window through the factory first, then publishes ActiveCareToasterEvent
            // with 0. The toolId payload is not used.
            _windowFactory.ShowActiveCareWindow(_eventAggregator);
            //Send event to dispaly toast
            _eventAggregator.GetEvent<ActiveCareToasterEvent>().Publish(0);
        }

        /// <summary>
        /// Re-raises the install prompt while the entitlement is present and the engine is still
        /// missing. It always hides the install-on-another-computer overlay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseButtonClick()
        {
            if (EntitlementController.IsSystemShield && !SystemShieldUtil.IsAVInstalled())
            {
                IsFirstProRunPrompt = true;
            }

            InstallOnAnotherComputer = false;
        }

        #region Public Properties

        /// <summary>
        /// Each property below raises change notification through SetProperty under a name string,
        /// which must match the property name for bindings to update.
        /// </summary>
        public bool RestartRequired
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _restartRequired; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<bool>(ref _restartRequired, value, "RestartRequired");
            }
        }

        /// <summary>
        /// Determines the visibility of _installOnAnotherComputer.
        /// </summary>
        public bool InstallOnAnotherComputer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _installOnAnotherComputer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<bool>(ref _installOnAnotherComputer, value, "InstallOnAnotherComputer");
            }
        }

        /// <summary>
        /// Replaced by InstallOnAnotherComputerClick on each selection. This class does not reset
        /// it when CloseButtonClick hides the overlay.
        /// </summary>
        public InstallOnAnotherComputerViewModel InstallOnAnotherComputerVM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _installOnAnotherComputerVM; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<InstallOnAnotherComputerViewModel>(ref _installOnAnotherComputerVM, value, "InstallOnAnotherComputerVM");
            }
        }

        /// <summary>
        /// Raised by FirstTimeInstallSS, ProductChangedHandler and CloseButtonClick, and lowered by
        /// InstallSS and DontInstallSSClick.
        /// </summary>
        public Boolean IsFirstProRunPrompt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _showFirstProRunPrompt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<Boolean>(ref _showFirstProRunPrompt, value, "IsFirstProRunPrompt");
            }
        }

        /// <summary>
        /// Raised by AVConflictHandler after ListOfConflictingAVs is filled, and lowered by
        /// OKConflictClick.
        /// </summary>
        public Boolean IsOtherAVsFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _showOtherAVsFound; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<Boolean>(ref _showOtherAVsFound, value, "IsOtherAVsFound");
            }
        }

        /// <summary>
        /// True from ConfirmedInstallSSClick until SSInstalledEvent runs with any id.
        /// </summary>
        public Boolean InstallingAVEngine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _installingAVEngine; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<Boolean>(ref _installingAVEngine, value, "InstallingAVEngine");
            }
        }

        /// <summary>
        /// Raised only when SSInstalledEvent receives id 1, and lowered by
        /// RestartExitSSButtonClicked.
        /// </summary>
        public Boolean RestartRequiredToInstallAVEngine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _restartRequiredToInstallAVEngine; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<Boolean>(ref _restartRequiredToInstallAVEngine, value, "RestartRequiredToInstallAVEngine");
            }
        }

        /// <summary>
        /// Holds whatever WscApi.GetConflictingAVorAS returned at the last conflict event.
        /// </summary>
        public String ListOfConflictingAVs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _listOfConficAVs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty<String>(ref _listOfConficAVs, value, "ListOfConflictingAVs");
            }
        }
        #endregion

        #region Messaging server       
        /// <summary>
        /// The thread is marked as background so it does not keep the process alive after the WPF
        /// application shuts down. A failure to create or start it is logged, and the constructor
        /// continues without a running server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartMessagingServer()
        {
            try
            {
                var messageThread = new Thread(UpdateDefinitionThread);
                messageThread.IsBackground = true;
                messageThread.Start();
            }
            catch (Exception e) { Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true); }
        }
        /// <summary>
        /// Runs for every AppCloseEvent, whatever the string payload, including the one
        /// RestartExitButtonClicked publishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppCloseEvent(string appClose)
        {
            if (_messagingServer != null)
            {
                _messagingServer.CloseServer();
            }
        }

        /// <summary>
        /// Thread entry point. It hands RouteResponse to the server as its callback, so messages
        /// are routed on whatever thread the server calls back on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateDefinitionThread()
        {
            _messagingServer.StartServer(RouteResponse);
        }
        /// <summary>
        /// Pipe server will be listening continuosly for signature downloaded and on receiving message update defs, 
        /// application will read the shared registry to update anti-virus definitions/signature status
        /// if signature update succeed, the AVDefs message are fired
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RouteResponse(string message)
        {
            // Both settings stores are reloaded for every message, known or not, before routing,
            // so handlers and views read the latest stored values.
            Settings.AppData.ReloadData();
            Settings.UserData.ReloadData();

            // Messages are compared with instance Equals, so a null message throws
            // NullReferenceException. A message matching none of the constants triggers only the
            // reloads above.
            if (message.Equals(SMConstants.AVDefsMessage))
            {
                // A successful definitions update publishes 0 on SystemShieldUpdateEvent and also
                // fires SSDefsUpdatedEvent. The failure branch below publishes 1 on
                // SystemShieldUpdateEvent only.
                _eventAggregator.GetEvent<SystemShieldUpdateEvent>().Publish(0);
                _eventAggregator.GetEvent<SSDefsUpdatedEvent>().Publish(0);
            }
            else if (message.Equals(SMConstants.AVDefsFailedMessage))
            {
                _eventAggregator.GetEvent<SystemShieldUpdateEvent>().Publish(1);
            }
            else if (message.Equals(SMConstants.AVInstalled))
            {
                // Publishing 0 reaches SSInstalledEvent in this class, which clears
                // InstallingAVEngine. The screen switch is then queued on the application
                // dispatcher at Background priority, so the view changes on the dispatcher's
                // thread.
                _eventAggregator.GetEvent<SystemShieldInstalledEvent>().Publish(0);
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => DisplayAntiMalwareScreen(0)));
            }
            else if (message.Equals(SMConstants.AVInstallFailed))
            {
                _eventAggregator.GetEvent<SystemShieldInstalledEvent>().Publish(1);
            }
            else if (message.Equals(SMConstants.AVDisplaySS))
            {
                // The display messages for modes 0 to 2 are ignored unless IsSystemShield is true.
                // The PG and MK messages below have no such check.
                if (EntitlementController.IsSystemShield)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => DisplayAntiMalwareScreen(0)));
                }

            }
            else if (message.Equals(SMConstants.AVDisplaySSScan))
            {
                if (EntitlementController.IsSystemShield)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => DisplayAntiMalwareScreen(1)));
                }
            }
            else if (message.Equals(SMConstants.AVDisplaySSSettings))
            {
                if (EntitlementController.IsSystemShield)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => DisplayAntiMalwareScreen(2)));
                }

            }
            else if (message.Equals(SMConstants.AVDisplayPG))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => DisplayAntiMalwareScreen(3)));
            }
            else if (message.Equals(SMConstants.AVDisplayMK))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => DisplayAntiMalwareScreen(4)));
            }
        }

        /// <summary>
        /// Maps mode to a view. Mode 0 picks SystemShield or AntiMalwareReport, as decided below.
        /// Modes 1 and 2 open the module with an empty view name and pass 3 or 4 as the final
        /// argument. Modes 3 and 4 open Tools and Support in the support module. Any other value
        /// does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayAntiMalwareScreen(int mode)
        {
            if (mode == 0)
            {
                // Entitlement and engine state are re-read here when the queued action runs. An
                // AVInstalled message for a product that is not entitled therefore lands on
                // AntiMalwareReport.
                if (EntitlementController.IsSystemShield && SystemShieldUtil.IsAVInstalled())
                    AppContext.DisplayView(new ViewContext(Constants.SystemMechanicModule, ViewName.SystemShield, _eventAggregator.GetEvent<AntiMalwareProSelectedEvent>(), 0), true);
                else
                    AppContext.DisplayView(new ViewContext(Constants.SystemMechanicModule, ViewName.AntiMalwareReport, _eventAggregator.GetEvent<AntiMalwareReportSelectedEvent>(), 0), true);
            }
            else if (mode == 1)
            {
                AppContext.DisplayView(new ViewContext(Constants.SystemMechanicModule, "", _eventAggregator.GetEvent<SystemShieldUpdateEvent>(), 3), true);
            }
            else if (mode == 2)
            {
                AppContext.DisplayView(new ViewContext(Constants.SystemMechanicModule, "", _eventAggregator.GetEvent<SystemShieldUpdateEvent>(), 4), true);
            }
            else if (mode == 3)
            {
                AppContext.DisplayView(new ViewContext(Constants.SupportModule, ViewName.Tools, _eventAggregator.GetEvent<PrivacyGuardianDashboardSelectedEvent>(), 0), true);
            }
            else if (mode == 4)
            {
                AppContext.DisplayView(new ViewContext(Constants.SupportModule, ViewName.Support, _eventAggregator.GetEvent<MalwareKillerSelectedEvent>(), 0), true);

            }
        }

        #endregion Messaging server

        #region IDisposable members
        /// <summary>
        /// Closes the messaging server before disposing it, the same close that OnAppCloseEvent
        /// performs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (_messagingServer != null)
            {
                _messagingServer.CloseServer();
                _messagingServer.Dispose();
            }
        }
        #endregion
    }
}
