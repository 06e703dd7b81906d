using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.DriveScrubber.ViewModels
{
    /// <summary>
    /// Drive Scrubber wipe wizard: choose a drive and a wipe method, confirm twice, wipe, with progress, cancel and
    /// start over.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(DriveScrubberWipeWizardViewModel))]
    public class DriveScrubberWipeWizardViewModel : NotificationObject
    {
        #region Variables
        private IEventAggregator _eventAggregator;
        private DriveScrubberTool ToolModel = null;
        private bool toolCanceled = false;

        private ObservableCollection<string> driveList = new ObservableCollection<string>();
        private int selectedDriveIdx = -1;
        private bool isDoDMethod = true;
        private int passes = 1;
        private int wipeProgress = 0;
        private string wipingDrive = String.Empty;
        private bool initialState = true;
        private bool inProgressState = false;
        private bool canceledState = false;
        private bool completedState = false;
        private bool noDriveSelectedVisible = false;
        private bool firstConfirmationVisible = false;
        private bool finalConfirmationVisible = false;
        #endregion

        #region Public members

        [ImportingConstructor]
        public DriveScrubberWipeWizardViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<DriveScrubberWipeWizardSelectedEvent>().Subscribe(OnViewLoadedEvent);

            WipeCommand = new DelegateCommand(WipeClicked);
            NoDriveOKCommand = new DelegateCommand(() => NoDriveSelectedVisible = false);
            FirstConfirmOKCommand = new DelegateCommand(() => { FirstConfirmationVisible = false; FinalConfirmationVisible = true; });
            FinalConfirmOKCommand = new DelegateCommand(StartWipeThread);
            ConfirmCancelCommand = new DelegateCommand(() => { FirstConfirmationVisible = false; FinalConfirmationVisible = false; });
            CancelCommand = new DelegateCommand(CancelClicked);
            StartOverCommand = new DelegateCommand(() => OnViewLoadedEvent(0));
            ExitCommand = new DelegateCommand(() => AppContext.DisplayPreviousView());
            BootableUSBCommand = new DelegateCommand(() => AppContext.DisplayView(new ViewContext(SM.Tools.ToolsViewModel.DriveScrubberBootableUSBWizardViewName,
                "", _eventAggregator.GetEvent<DriveScrubberBootableUSBWizardSelectedEvent>(), 0), true));
        }

        public ICommand WipeCommand { get; set; }
        public ICommand NoDriveOKCommand { get; set; }
        public ICommand FirstConfirmOKCommand { get; set; }
        public ICommand FinalConfirmOKCommand { get; set; }
        public ICommand ConfirmCancelCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand StartOverCommand { get; set; }
        public ICommand ExitCommand { get; set; }
        public ICommand BootableUSBCommand { get; set; }

        /// <summary>
        /// The drives the tool can wipe (the logical drives Storage Information reports)
        /// </summary>
        public void PerformDrivesAnalyze()
        {
            try
            {
                StorageInfoToolResult result = (StorageInfoToolResult)new StorageInfoTool("ToolModel-StorageInfo").Analyze(false);
                DriveList = new ObservableCollection<string>(result?.LDrives?.Select(d => (d.Drive + " " + d.VolumeName).Trim()) ?? Enumerable.Empty<string>());
                SelectedDriveIdx = DriveList.Count > 0 ? 0 : -1;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// Wipes the selected drive with the chosen method; true when the tool reports it wiped
        /// </summary>
        public bool PerformWipe()
        {
            try
            {
                WipingDrive = DriveList[SelectedDriveIdx];
                TWipeMethods method = IsDoDMethod ? TWipeMethods.twmDOD : TWipeMethods.twmCustomRandom;
                DriveScrubberToolResult result = ToolModel.PerformDriveScrubberRepair(WipingDrive, true, false, method, "", IsDoDMethod ? 3 : Passes);
                return result != null && result.DriveWipedSuccess;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
                return false;
            }
        }

        #endregion

        #region Private members

        private void OnViewLoadedEvent(object toolId)
        {
            try
            {
                SetState(initial: true);
                if (EntitlementController.IsDriveScrubber == false)
                {
                    return;
                }

                if (ToolModel == null)
                {
                    ToolModel = new DriveScrubberTool();
                    ToolModel.OnActionProgress += ToolModel_ActionProgress;
                }
                toolCanceled = false;
                Task.Run(() => PerformDrivesAnalyze());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        private void WipeClicked()
        {
            if (SelectedDriveIdx < 0 || SelectedDriveIdx >= DriveList.Count)
            {
                NoDriveSelectedVisible = true;
                return;
            }
            FirstConfirmationVisible = true;
        }

        private void CancelClicked()
        {
            toolCanceled = true;
            ToolModel?.CancelAction();
        }

        private async void StartWipeThread()
        {
            FinalConfirmationVisible = false;
            if (ToolModel == null)
            {
                return;
            }
            toolCanceled = false;
            WipeProgress = 0;
            SetState(inProgress: true);
            bool wiped = await Task.Run(() => PerformWipe());
            SetState(canceled: toolCanceled || !wiped, completed: !toolCanceled && wiped);
        }

        private void ToolModel_ActionProgress(object sender, ProgressEventArgs e)
        {
            WipeProgress = e.Completed;
        }

        private void SetState(bool initial = false, bool inProgress = false, bool canceled = false, bool completed = false)
        {
            InitialState = initial;
            InProgressState = inProgress;
            CanceledState = canceled;
            CompletedState = completed;
        }

        #endregion

        #region BindingProperties

        public ObservableCollection<string> DriveList
        {
            get { return driveList; }
            set { driveList = value; RaisePropertyChanged(() => DriveList); }
        }

        public int SelectedDriveIdx
        {
            get { return selectedDriveIdx; }
            set { selectedDriveIdx = value; RaisePropertyChanged(() => SelectedDriveIdx); }
        }

        /// <summary>
        /// DoD (3 passes) when true, random data over Passes passes otherwise
        /// </summary>
        public bool IsDoDMethod
        {
            get { return isDoDMethod; }
            set { isDoDMethod = value; RaisePropertyChanged(() => IsDoDMethod); }
        }

        public int Passes
        {
            get { return passes; }
            set { passes = value; RaisePropertyChanged(() => Passes); }
        }

        public int WipeProgress
        {
            get { return wipeProgress; }
            set { wipeProgress = value; RaisePropertyChanged(() => WipeProgress); }
        }

        public string WipingDrive
        {
            get { return wipingDrive; }
            set { wipingDrive = value; RaisePropertyChanged(() => WipingDrive); }
        }

        public bool InitialState
        {
            get { return initialState; }
            set { initialState = value; RaisePropertyChanged(() => InitialState); }
        }

        public bool InProgressState
        {
            get { return inProgressState; }
            set { inProgressState = value; RaisePropertyChanged(() => InProgressState); }
        }

        public bool CanceledState
        {
            get { return canceledState; }
            set { canceledState = value; RaisePropertyChanged(() => CanceledState); }
        }

        public bool CompletedState
        {
            get { return completedState; }
            set { completedState = value; RaisePropertyChanged(() => CompletedState); }
        }

        public bool NoDriveSelectedVisible
        {
            get { return noDriveSelectedVisible; }
            set { noDriveSelectedVisible = value; RaisePropertyChanged(() => NoDriveSelectedVisible); }
        }

        public bool FirstConfirmationVisible
        {
            get { return firstConfirmationVisible; }
            set { firstConfirmationVisible = value; RaisePropertyChanged(() => FirstConfirmationVisible); }
        }

        public bool FinalConfirmationVisible
        {
            get { return finalConfirmationVisible; }
            set { finalConfirmationVisible = value; RaisePropertyChanged(() => FinalConfirmationVisible); }
        }

        #endregion
    }
}
