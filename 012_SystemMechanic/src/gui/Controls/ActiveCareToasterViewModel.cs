using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SMCommon;

namespace AU
{
    /// <summary>
    /// The ActiveCare window (ActiveCareToaster), shown when the scheduled task starts the program for ActiveCare: on
    /// ActiveCareToasterEvent it analyses and repairs what the ActiveCare settings turn on (the "activecare" profile
    /// of the home page tool), then records the run time the next run waits for (IsActiveCareReadyToRun).
    /// </summary>
    [Export(typeof(ActiveCareToasterViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ActiveCareToasterViewModel : BindableBase
    {
        private IEventAggregator _eventAggregator;
        private string _statusText;
        private bool _isRunning;
        private bool _showProgress;
        private string _progressText;

        [ImportingConstructor]
        public ActiveCareToasterViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<ActiveCareToasterEvent>().Subscribe(OnActiveCareToasterEvent);
            CloseCommand = new DelegateCommand(CloseClick);
        }

        #region Public Properties

        public ICommand CloseCommand { get; set; }

        public string StatusText
        {
            get { return _statusText; }
            set { SetProperty(ref _statusText, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref _isRunning, value); }
        }

        /// <summary>
        /// The settings ShowProgressACAnalysis and ShowProgressACRepairs, for the step running
        /// </summary>
        public bool ShowProgress
        {
            get { return _showProgress; }
            set { SetProperty(ref _showProgress, value); }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set { SetProperty(ref _progressText, value); }
        }

        #endregion

        private void OnActiveCareToasterEvent(int id)
        {
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;
            var runThread = new Thread(RunActiveCare);
            runThread.IsBackground = true;
            runThread.Start();
        }

        /// <summary>
        /// Analyses and repairs the ActiveCare tasks that are turned on
        /// </summary>
        public void RunActiveCare()
        {
            try
            {
                var homePageTool = new HomePageTool(Profile.Activecare);
                bool anyTask = false;
                foreach (ToolModelBase tool in (homePageTool.Tools ?? new ToolList()).ToList())
                {
                    if (IsTaskOn(tool.ToolID))
                    {
                        anyTask = true;
                    }
                    else
                    {
                        // a task turned off is left out of the run; the selection saved for each task stays as it is
                        homePageTool.Tools.Remove(tool);
                    }
                }

                if (!anyTask)
                {
                    StatusText = "ActiveCare has no task turned on.";
                    return;
                }

                homePageTool.OnActionProgress += OnActionProgress;
                StatusText = "ActiveCare is analyzing your PC...";
                ShowProgress = Settings.UserData.ShowProgressACAnalysis;
                var analysis = (ToolResultModelBase)homePageTool.Analyze(true);

                long found = analysis == null ? 0 : analysis.ItemsFound;
                if (found > 0)
                {
                    StatusText = "ActiveCare is repairing the problems found...";
                    ShowProgress = Settings.UserData.ShowProgressACRepairs;
                    homePageTool.Repair(analysis, true);
                }

                Settings.UserData.ACLastTimeRunTicks = Utils.DateTimeNow.Ticks;
                StatusText = found > 0 ? string.Format("ActiveCare repaired {0} problems.", found) : "ActiveCare found no problems.";
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
                StatusText = "ActiveCare could not complete.";
            }
            finally
            {
                ShowProgress = false;
                IsRunning = false;
            }
        }

        /// <summary>
        /// The ActiveCare setting of a task of the "activecare" profile
        /// </summary>
        private static bool IsTaskOn(ToolEnum toolId)
        {
            switch (toolId)
            {
                case ToolEnum.RegistryCleaner: return Settings.UserData.IsPCCleanupRegistry;
                case ToolEnum.InternetCleaner: return Settings.UserData.IsPCCleanupInternet;
                case ToolEnum.WindowsCleaner: return Settings.UserData.IsPCCleanupWindows;
                case ToolEnum.StartupOptimizer: return Settings.UserData.IsOptimizeStartup;
                case ToolEnum.DiskDefragger: return Settings.UserData.IsOptimizeSystemDrive;
                case ToolEnum.MemoryMechanic: return Settings.UserData.IsOnDemandBoost;
                default: return false;
            }
        }

        private void OnActionProgress(object sender, ProgressEventArgs e)
        {
            ProgressText = string.Format("{0}% {1}", e.Completed, e.Msg);
        }

        /// <summary>
        /// The ActiveCare run is a program of its own: closing its window ends it
        /// </summary>
        private void CloseClick()
        {
            Application.Current.Shutdown(0);
        }
    }
}
