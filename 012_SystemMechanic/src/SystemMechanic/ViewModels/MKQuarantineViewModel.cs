using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.SDKModels;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;

using SMCommon;

namespace SM.MalwareKiller.ViewModels {
	/// <summary>
	/// The ViewModel for the MKQuarantineView.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(MKQuarantineViewModel))]
	public class MKQuarantineViewModel : BindableBase {

		#region Constructor, Destructor
		/// <summary>
		/// Create an instance of the view model for MKQuarantineView.
		/// </summary>
		[ImportingConstructor]
		public MKQuarantineViewModel(IEventAggregator eventAggregator) {
			this.eventAggregator = null;
			this.actionSelectedIndex = -1;
			this.confirmDeleteDialog = false;
			this.confirmRestoreDialog = false;
			this.noItemsAvailable = false;
			this.allItemsSelected = false;            
            // The saved choices go straight into the backing fields, so the setters do not write
            // them back to the settings.
            restoreDontPromptAgainChecked = Settings.UserData.RestoreDontPromptAgainChecked;
            deleteDontPromptAgainChecked = Settings.UserData.DeleteDontPromptAgainChecked;

            // Subscribe to events
            this.eventAggregator = eventAggregator;
			// Both events reload the quarantine list through the same handler.
			this.eventAggregator.GetEvent<MalwareKillerQuarantineSelectedEvent>().Subscribe(OnViewLoadedEvent);
			this.eventAggregator.GetEvent<MalwareKillerSelectedEvent>().Subscribe(OnViewLoadedEvent);

			// Set up commands
			this.ExitButtonCommand = new DelegateCommand(this.ExitClick);
			this.DeleteConfirmCommand = new DelegateCommand(this.DeleteConfirmClick);
			this.CancelConfirmCommand = new DelegateCommand(this.CancelConfirmClick);
			this.RestoreConfirmCommand = new DelegateCommand(this.RestoreConfirmClick);
		}
		#endregion Constructor, Destructor

		#region Event Handlers
		/// <summary>
		/// Handle View Loaded events.
		/// </summary>
		private void OnViewLoadedEvent(object pageId) {
			try {
				// Initially, indicate that no item is available.
				this.NoItemsAvailable = true;
				this.ToolModel = null;
				this.ToolResultModel = null;

				// Create the Malware Killer model.
				this.ToolModel = new MalwareKillerTool(CommonResources.JACKHHMHAONMIFIKHPGJIFPBEOP_5);

				// Get a list of the quarantined items.
				this.StartGetQuarantineThread();
			} catch (Exception e) {
				Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
			}
		}
		#endregion Event Handlers

		#region Bindable Properties
		public ICommand ExitButtonCommand { get; set; }
		public ICommand DeleteConfirmCommand { get; set; }
		public ICommand CancelConfirmCommand { get; set; }
		public ICommand RestoreConfirmCommand { get; set; }

		/// <summary>
		/// Thread that gets a list of the quarantined items.
		/// </summary>
		private async void StartGetQuarantineThread() {
			// An exception thrown inside Task.Run surfaces at the await and is logged here.
			// Without this, an async void method would rethrow it on the UI thread.
			try {
				await Task.Run(() => {
					this.PerformScan();
				});
			} catch (Exception e) {
				Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
			}
		}

		/// <summary>
		/// Thread that handles the Restore Quarentine item(s).
		/// </summary>
		private async void StartRestoreQuarantineThread() {
			try {
				await Task.Run(() => {
					this.PerformRestore();
				});
			} catch (Exception e) {
				Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
			}
		}
        
		/// <summary>
		/// Thread that handles the Delete Quarantine item(s).
		/// </summary>
		private async void StartDeleteQuarantineThread() {
			try {
				await Task.Run(() => {
					this.PerformDelete();
				});
			} catch (Exception e) {
				Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
			}
		}

		/// <summary>
		/// Perform the delete of the selected quarantined items.
		/// </summary>
		private void PerformDelete() {
			// The whole current list is passed in. The rescan that follows refreshes the view with
			// whatever remains.
			this.ToolModel.DeleteQurantine(this.MKDetList);
			this.PerformScan();
		}

		/// <summary>
		/// Perform the restore of the selected quarantined items.
		/// </summary>
		private void PerformRestore() {
			// The whole current list is passed in. The rescan that follows refreshes the view with
			// whatever remains.
			this.ToolModel.RestoreQurantine(this.MKDetList);
			this.PerformScan();
		}

		/// <summary>
		/// Get the list of quarantined items.
		/// </summary>
		private void PerformScan() {
			MalwareQuarantineList list = this.ToolModel.GetQuarantineList();

			// PerformScan runs on a worker thread, so the results are handed to the UI dispatcher,
			// where the bound properties may be changed. Background priority lets pending input
			// and rendering run first, so DisplayResults runs some time after this returns.
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
				this.DisplayResults(list);
			}));
		}

		/// <summary>
		/// Display the results.
		/// </summary>
		private void DisplayResults(MalwareQuarantineList quarantineItems) {
            this.MKDetList = quarantineItems;
			this.IsItemSelected = (this.MKDetList.Count > 0);
			this.NoItemsAvailable = (this.MKDetList.Count == 0);
			// Every item is selected before the handlers are attached, so no recount runs for each
			// item. AllItemsSelected is then set directly to match.
			this.SelectAll(true);
			this.AllItemsSelected = true;

			// For each detected item,
			foreach (MalwareQuarantineItem item in this.MKDetList) {
				// When the checkbox selected state changes, 
				// notify the button to enable if (one is selected and a radio button is checked)
				item.PropertyChanged += this.OnItemSelectionChanged;
			}
		}

		/// <summary>
		/// Select or unselect all items in the list.
		/// </summary>
		public void SelectAll(bool selected) {
			// For each item in the detected list,
			foreach (MalwareQuarantineItem item in this.MKDetList) {
				// Select or unselect the item. This event will update the check state
				item.Selected = selected;
			}
		}

		/// <summary>
		/// Update the enabled/disabled state of the Indivudal and All Check boxes.
		/// </summary>
		private void UpdateCheckStates() {
			int selectedCount = 0;

			// For each item in the list,
			foreach (MalwareQuarantineItem item in this.MKDetList) {
				// Increment the selected count.
				selectedCount += ((item.Selected) ? 1 : 0);
			}

			// Update the properties.
			this.IsItemSelected = (selectedCount > 0);
			if (selectedCount == 0) {
				this.AllItemsSelected = false;
            }
			else {
				if (selectedCount == this.MKDetList.Count) {
					this.AllItemsSelected = true;
				}
				else {
					// Null is the indeterminate state of the "all" check box, meaning some items
					// are selected but not all.
					this.AllItemsSelected = null;
				}
			}
		}

		/// <summary>
		/// Handle changes in the state of the checkboxes in the list.
		/// </summary>
		private void OnItemSelectionChanged(object sender, PropertyChangedEventArgs e) {
            // If it is a MalwareQuarantineItem and the user selected a check box,
			MalwareQuarantineItem origItem = sender as MalwareQuarantineItem;
			// Only a change to the selection property triggers a recount; other property changes
			// on the item are ignored.
			if ((origItem != null) && (e.PropertyName == CommonResources.JACKHHMHAONMIFIKHPGJIFPBEOP_6)) {
                // Update the check boxes
				this.UpdateCheckStates();
            }
		}

		/// <summary>
		/// Called when the user clicks the Exit button. Goes back to the Malware page.
		/// </summary>
		private void ExitClick() {
			// Go back to the previous view.
			AppContext.DisplayPreviousView();
        }

		/// <summary>
		/// Called when the user clicks the Delete button from the confirmation screen.
		/// </summary>
		private void DeleteConfirmClick() {
			this.ConfirmDeleteDialog = false;
			this.ConfirmRestoreDialog = false;

			this.StartDeleteQuarantineThread();
			// The background task has only been started here. This count uses the list still
			// shown, and DisplayResults sets the states again when the reloaded list arrives.
			this.UpdateCheckStates();
        }

		/// <summary>
		/// Called when the user clicks the Cancel button from the confirmation screen.
		/// </summary>
		private void CancelConfirmClick() {
			this.ConfirmDeleteDialog = false;
			this.ConfirmRestoreDialog = false;
        }

		/// <summary>
		/// Called when the user clicks the Restore button from the confirmation screen.
		/// </summary>
		private void RestoreConfirmClick() {
			this.ConfirmDeleteDialog = false;
			this.ConfirmRestoreDialog = false;

			this.StartRestoreQuarantineThread();
			// The background task has only been started here. This count uses the list still
			// shown, and DisplayResults sets the states again when the reloaded list arrives.
			this.UpdateCheckStates();
        }
        private IEventAggregator eventAggregator;

		private int actionSelectedIndex;
		public int ActionSelectedIndex {
			get {
				return this.actionSelectedIndex;
			}

			set {
				// Index 0 is Delete and 1 is Restore; any other value only resets the box. When
				// the matching "don't prompt again" flag is set, the action runs at once with no
				// confirmation dialog.
				if (value == 0) {
					// Delete
					this.ConfirmRestoreDialog = false;
					if (!this.DeleteDontPromptAgainChecked) {
						this.ConfirmDeleteDialog = true;
					} else {
						DeleteConfirmClick();
					}
				} else if (value == 1) {
					// Restore
					this.ConfirmDeleteDialog = false;
					if (!this.RestoreDontPromptAgainChecked) {
						this.ConfirmRestoreDialog = true;
					} else {
						RestoreConfirmClick();
					}
				}

				// Reset the Combo Box
				this.actionSelectedIndex = -1;
				this.OnPropertyChanged("ActionSelectedIndex");
			}
		}

		private MalwareKillerTool toolModel = null;
		public MalwareKillerTool ToolModel {
			get {
				return this.toolModel;
			}

			set {
				this.SetProperty(ref this.toolModel, value, "ToolModel");
			}
		}
        
		private MalwareQuarantineList detectList = null;
		public MalwareQuarantineList MKDetList {
			get {
				return this.detectList;
			}

			set {
				this.SetProperty(ref this.detectList, value, "MKDetList");
			}
		}

		private bool confirmDeleteDialog = false;
		public bool ConfirmDeleteDialog {
			get {
				return this.confirmDeleteDialog;
			}

			set {
				this.SetProperty(ref this.confirmDeleteDialog, value, "ConfirmDeleteDialog");
			}
		}

		private bool isItemSelected = false;
		public bool IsItemSelected {
			get {
				return this.isItemSelected;
			}

			set {
				this.SetProperty(ref this.isItemSelected, value, "IsItemSelected");
			}
		}
        
		private bool confirmRestoreDialog = false;
		public bool ConfirmRestoreDialog {
			get {
				return this.confirmRestoreDialog;
			}

			set {
				this.SetProperty(ref this.confirmRestoreDialog, value, "ConfirmRestoreDialog");
			}
		}
		
		private bool noItemsAvailable = false;
		public bool NoItemsAvailable {
			get {
				return this.noItemsAvailable;
			}

			set {
				this.SetProperty(ref this.noItemsAvailable, value);
			}
		}

		private bool? allItemsSelected = false;
		public bool? AllItemsSelected {
			get {
				return this.allItemsSelected;
			}

			set {
				this.SetProperty(ref this.allItemsSelected, value);
			}
		}

		private MalwareDetectList resultModel = null;
		public MalwareDetectList ToolResultModel {
			get {
				return this.resultModel;
			}

			set {
				this.SetProperty(ref this.resultModel, value, "ToolResultModel");
			}
		}

        private bool restoreDontPromptAgainChecked;
		public bool RestoreDontPromptAgainChecked {
			get {
				return this.restoreDontPromptAgainChecked;
			}

			set {
				this.SetProperty(ref this.restoreDontPromptAgainChecked, value);
				// Each change is saved to the user settings immediately.
				Settings.UserData.RestoreDontPromptAgainChecked = value;
			}
		}

        private bool deleteDontPromptAgainChecked;
		public bool DeleteDontPromptAgainChecked {
			get {
				return this.deleteDontPromptAgainChecked;
			}

			set {
				this.SetProperty(ref this.deleteDontPromptAgainChecked, value);
				Settings.UserData.DeleteDontPromptAgainChecked = value;
			}
		}
        #endregion Bindable Properties
    }
}
