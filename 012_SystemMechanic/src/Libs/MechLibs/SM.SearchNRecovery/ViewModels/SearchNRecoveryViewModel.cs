using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.SDKModels;

namespace SM.SearchNRecovery.ViewModels
{
	/// <summary>
	/// Search and Recover: searches a volume or folder for deleted files, lists them and recovers the selected ones to a
	/// folder on another volume.
	/// </summary>
	[Export(typeof(SearchNRecoveryViewModel))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class SearchNRecoveryViewModel : BindableBase
	{
		private IEventAggregator _eventAggregator;
		private WindowsDialogs _windowsDialogs;
		private bool _canceled;

		[ImportingConstructor]
		public SearchNRecoveryViewModel(IEventAggregator eventAggregator, WindowsDialogs windowsDialogs)
		{
			_eventAggregator = eventAggregator;
			_windowsDialogs = windowsDialogs;
			_eventAggregator.GetEvent<SearchRecoverySelectedEvent>().Subscribe(OnViewLoadedEvent);

			SearchCommand = new DelegateCommand(SearchClicked);
			BrowseFolderCommand = new DelegateCommand(BrowseFolderClicked);
			CancelCommand = new DelegateCommand(CancelClicked);
			RecoverCommand = new DelegateCommand(() => RecoverTo(_windowsDialogs.OpenFolderDialog(_eventAggregator)));
			PreviewCommand = new DelegateCommand<object>(item => Preview(item as SearchRecoverItem));
			StartOverCommand = new DelegateCommand(() => OnViewLoadedEvent(0));
			OpenRecoveredFolderCommand = new DelegateCommand(() => Process.Start(new ProcessStartInfo(RecoveredFolder) { UseShellExecute = true }));
			CloseDialogCommand = new DelegateCommand(() => { SearchOptionsIncompleteVisible = false; BadSaveLocationVisible = false; NotEnoughSpaceVisible = false; });
			ExitCommand = new DelegateCommand(() => AppContext.DisplayPreviousView());
			OptionsCommand = new DelegateCommand(() => AppContext.DisplayView(new ViewContext(SMConstants.SMOptionsViewName, "", _eventAggregator.GetEvent<OptionsSelectedEvent>(), 0), true));
		}

		#region Commands

		public ICommand SearchCommand { get; private set; }
		public ICommand BrowseFolderCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }
		public ICommand RecoverCommand { get; private set; }
		public ICommand PreviewCommand { get; private set; }
		public ICommand StartOverCommand { get; private set; }
		public ICommand OpenRecoveredFolderCommand { get; private set; }
		public ICommand CloseDialogCommand { get; private set; }
		public ICommand ExitCommand { get; private set; }
		public ICommand OptionsCommand { get; private set; }

		#endregion

		#region Properties

		private SearchRecoverTool _toolModel;
		public SearchRecoverTool ToolModel
		{
			get { return _toolModel; }
			set { SetProperty(ref _toolModel, value); }
		}

		private SearchRecoverToolResult _toolResultModel;
		public SearchRecoverToolResult ToolResultModel
		{
			get { return _toolResultModel; }
			set { SetProperty(ref _toolResultModel, value); }
		}

		/// <summary>
		/// The volumes (and folders the user added) to search
		/// </summary>
		private ObservableCollection<string> _volumes = new ObservableCollection<string>();
		public ObservableCollection<string> Volumes
		{
			get { return _volumes; }
			set { SetProperty(ref _volumes, value); }
		}

		private string _selectedVolume;
		public string SelectedVolume
		{
			get { return _selectedVolume; }
			set { SetProperty(ref _selectedVolume, value); }
		}

		private string _recoveredFolder;
		public string RecoveredFolder
		{
			get { return _recoveredFolder; }
			set { SetProperty(ref _recoveredFolder, value); }
		}

		private long _itemsRecovered;
		public long ItemsRecovered
		{
			get { return _itemsRecovered; }
			set { SetProperty(ref _itemsRecovered, value); }
		}

		private bool _isInitialState = true;
		public bool IsInitialState
		{
			get { return _isInitialState; }
			set { SetProperty(ref _isInitialState, value); }
		}

		private bool _isSearchingState;
		public bool IsSearchingState
		{
			get { return _isSearchingState; }
			set { SetProperty(ref _isSearchingState, value); }
		}

		private bool _isSearchCanceledState;
		public bool IsSearchCanceledState
		{
			get { return _isSearchCanceledState; }
			set { SetProperty(ref _isSearchCanceledState, value); }
		}

		private bool _isSearchCompleteState;
		public bool IsSearchCompleteState
		{
			get { return _isSearchCompleteState; }
			set { SetProperty(ref _isSearchCompleteState, value); }
		}

		private bool _isRecoveringState;
		public bool IsRecoveringState
		{
			get { return _isRecoveringState; }
			set { SetProperty(ref _isRecoveringState, value); }
		}

		private bool _isRecoveryCanceledState;
		public bool IsRecoveryCanceledState
		{
			get { return _isRecoveryCanceledState; }
			set { SetProperty(ref _isRecoveryCanceledState, value); }
		}

		private bool _isRecoveryCompleteState;
		public bool IsRecoveryCompleteState
		{
			get { return _isRecoveryCompleteState; }
			set { SetProperty(ref _isRecoveryCompleteState, value); }
		}

		private bool _searchOptionsIncompleteVisible;
		public bool SearchOptionsIncompleteVisible
		{
			get { return _searchOptionsIncompleteVisible; }
			set { SetProperty(ref _searchOptionsIncompleteVisible, value); }
		}

		private bool _badSaveLocationVisible;
		public bool BadSaveLocationVisible
		{
			get { return _badSaveLocationVisible; }
			set { SetProperty(ref _badSaveLocationVisible, value); }
		}

		private bool _notEnoughSpaceVisible;
		public bool NotEnoughSpaceVisible
		{
			get { return _notEnoughSpaceVisible; }
			set { SetProperty(ref _notEnoughSpaceVisible, value); }
		}

		#endregion

		#region Search

		private void OnViewLoadedEvent(object payload)
		{
			ToolModel = new SearchRecoverTool();
			ToolResultModel = null;
			Volumes = new ObservableCollection<string>(DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.Name));
			SelectedVolume = Volumes.FirstOrDefault();
			SetState(initial: true);
		}

		private async void SearchClicked()
		{
			if (string.IsNullOrEmpty(SelectedVolume))
			{
				SearchOptionsIncompleteVisible = true;
				return;
			}
			SetState(searching: true);
			await Task.Run(() => Search(SelectedVolume));
			SetState(searchCanceled: _canceled, searchComplete: !_canceled);
		}

		/// <summary>
		/// Searches the volume or folder for deleted files (ToolModel counts them as they are found)
		/// </summary>
		public void Search(string volume)
		{
			try
			{
				_canceled = false;
				ToolModel = ToolModel ?? new SearchRecoverTool();
				ToolResultModel = ToolModel.Analyze(volume, true, false);
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
			}
		}

		private void BrowseFolderClicked()
		{
			string folder = _windowsDialogs.OpenFolderDialog(_eventAggregator);
			if (!string.IsNullOrEmpty(folder))
			{
				Volumes.Add(folder);
				SelectedVolume = folder;
			}
		}

		private void CancelClicked()
		{
			_canceled = true;
			ToolModel?.CancelAction();
		}

		#endregion

		#region Recover

		private async void RecoverTo(string destFolder)
		{
			BadSaveLocationVisible = false;
			NotEnoughSpaceVisible = false;
			if (string.IsNullOrEmpty(destFolder) || !CanRecoverTo(destFolder))
			{
				return;
			}
			SetState(recovering: true);
			bool recovered = await Task.Run(() => Recover(destFolder));
			SetState(recoveryCanceled: _canceled || !recovered, recoveryComplete: !_canceled && recovered);
		}

		/// <summary>
		/// A folder on another volume than the one searched (recovering there would overwrite the deleted files), with
		/// room for the selected files; else the matching dialog shows.
		/// </summary>
		public bool CanRecoverTo(string destFolder)
		{
			string destRoot = Path.GetPathRoot(Path.GetFullPath(destFolder));
			if (ToolResultModel == null || string.Equals(destRoot, Path.GetPathRoot(Path.GetFullPath(ToolResultModel.Volume ?? SelectedVolume)), StringComparison.OrdinalIgnoreCase))
			{
				BadSaveLocationVisible = true;
				return false;
			}
			DriveInfo drive = new DriveInfo(destRoot);
			if (drive.IsReady && drive.AvailableFreeSpace < ToolResultModel.Items.Where(i => i.IsSelected ?? true).Sum(i => i.SpaceOccupied))
			{
				NotEnoughSpaceVisible = true;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Recovers the selected files into the folder
		/// </summary>
		public bool Recover(string destFolder)
		{
			try
			{
				_canceled = false;
				SearchRecoverToolResult result = ToolModel.Recover(ToolResultModel, destFolder);
				RecoveredFolder = destFolder;
				ItemsRecovered = result?.Items.Count ?? 0;
				return result != null && result.ErrorCode == talnenia.SDK.Interop.ErrorEnum.ERROR_CODE_OK;
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
				return false;
			}
		}

		/// <summary>
		/// Has the tool recover the file into a temporary folder and opens it from there
		/// </summary>
		private void Preview(SearchRecoverItem item)
		{
			try
			{
				string folder = Path.Combine(Path.GetTempPath(), "SearchAndRecoverPreview");
				string file = Path.Combine(folder, item.DisplayName);
				if (item != null && ToolModel.Preview(item, folder) && File.Exists(file))
				{
					Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
				}
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
			}
		}

		#endregion

		private void SetState(bool initial = false, bool searching = false, bool searchCanceled = false, bool searchComplete = false,
			bool recovering = false, bool recoveryCanceled = false, bool recoveryComplete = false)
		{
			IsInitialState = initial;
			IsSearchingState = searching;
			IsSearchCanceledState = searchCanceled;
			IsSearchCompleteState = searchComplete;
			IsRecoveringState = recovering;
			IsRecoveryCanceledState = recoveryCanceled;
			IsRecoveryCompleteState = recoveryComplete;
		}
	}
}
