using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using talnenia.Common;
using talnenia.SDKModels;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// NetBooster restore: puts the network (TCP) settings back to what they were before NetBooster changed them, or
    /// to the Windows defaults, and shows them. One per view: each visit starts on the first page.
    /// </summary>
    [Export(typeof(NetBoosterRestoreViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NetBoosterRestoreViewModel : BindableBase
    {
        private NetBoosterTool _toolModel;

        public NetBoosterRestoreViewModel()
        {
            IsInitialState = true;
            RestoreOriginalChecked = true;

            RestoreCommand = new DelegateCommand(() => SetState(choice: true));
            BackCommand = new DelegateCommand(() => SetState(initial: true));
            NextCommand = new DelegateCommand(() => IsConfirmVisible = true);
            ConfirmCancelCommand = new DelegateCommand(() => IsConfirmVisible = false);
            ConfirmOKCommand = new DelegateCommand(StartRestoreThread);
            CancelCommand = new DelegateCommand(() => _toolModel?.CancelAction());
            ExitCommand = new DelegateCommand(() => AppContext.DisplayPreviousView());
            RestoreOriginalSettingsCommand = new DelegateCommand(() => Choose(true));
            SetWindowsDefaultCommand = new DelegateCommand(() => Choose(false));
        }

        #region Commands

        public ICommand RestoreCommand { get; private set; }
        public ICommand BackCommand { get; private set; }
        public ICommand NextCommand { get; private set; }
        public ICommand ConfirmOKCommand { get; private set; }
        public ICommand ConfirmCancelCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand ExitCommand { get; private set; }
        public ICommand RestoreOriginalSettingsCommand { get; private set; }
        public ICommand SetWindowsDefaultCommand { get; private set; }

        #endregion

        #region Properties

        private bool _restoreOriginalChecked;
        public bool RestoreOriginalChecked
        {
            get { return _restoreOriginalChecked; }
            set { SetProperty(ref _restoreOriginalChecked, value); }
        }

        private bool _isInitialState;
        public bool IsInitialState
        {
            get { return _isInitialState; }
            set { SetProperty(ref _isInitialState, value); }
        }

        private bool _isChoiceState;
        public bool IsChoiceState
        {
            get { return _isChoiceState; }
            set { SetProperty(ref _isChoiceState, value); }
        }

        private bool _isConfirmVisible;
        public bool IsConfirmVisible
        {
            get { return _isConfirmVisible; }
            set { SetProperty(ref _isConfirmVisible, value); }
        }

        private bool _isRestoringOriginal;
        public bool IsRestoringOriginal
        {
            get { return _isRestoringOriginal; }
            set { SetProperty(ref _isRestoringOriginal, value); }
        }

        private bool _isRestoringWindows;
        public bool IsRestoringWindows
        {
            get { return _isRestoringWindows; }
            set { SetProperty(ref _isRestoringWindows, value); }
        }

        private bool _isResultsOriginal;
        public bool IsResultsOriginal
        {
            get { return _isResultsOriginal; }
            set { SetProperty(ref _isResultsOriginal, value); }
        }

        private bool _isResultsWindows;
        public bool IsResultsWindows
        {
            get { return _isResultsWindows; }
            set { SetProperty(ref _isResultsWindows, value); }
        }

        private int _progress;
        public int Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        /// <summary>
        /// The settings after the restore (CurrentTCP, CurrentDNSServer)
        /// </summary>
        private NetBoosterToolResult _toolResultModel;
        public NetBoosterToolResult ToolResultModel
        {
            get { return _toolResultModel; }
            set { SetProperty(ref _toolResultModel, value); }
        }

        #endregion

        private void SetState(bool initial = false, bool choice = false, bool restoring = false, bool results = false)
        {
            IsInitialState = initial;
            IsChoiceState = choice;
            IsConfirmVisible = false;
            IsRestoringOriginal = restoring && RestoreOriginalChecked;
            IsRestoringWindows = restoring && !RestoreOriginalChecked;
            IsResultsOriginal = results && RestoreOriginalChecked;
            IsResultsWindows = results && !RestoreOriginalChecked;
        }

        private void Choose(bool original)
        {
            RestoreOriginalChecked = original;
            IsConfirmVisible = true;
        }

        private async void StartRestoreThread()
        {
            SetState(restoring: true);
            await Task.Run(() => PerformRestore());
            SetState(results: ToolResultModel != null, choice: ToolResultModel == null);
        }

        /// <summary>
        /// Restores the chosen settings through NetBooster
        /// </summary>
        public void PerformRestore()
        {
            try
            {
                Progress = 0;
                _toolModel = new NetBoosterTool();
                _toolModel.OnActionProgress += (sender, e) => Progress = e.Completed;
                ToolResultModel = _toolModel.PerformRepair(RestoreOriginalChecked ? Profile.OriginalTCP : Profile.DefaultTCP, true);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
                ToolResultModel = null;
            }
        }
    }
}
