/*
 * Drives the System Shield quarantine list. On the quarantine-selected event it clears the
 * selection count and the item collection, then runs StartAVQuarantine on a background task.
 * Picking an action through ActionSelectedIndex goes to ConfirmAction, which either opens a
 * confirmation dialog or, when the stored don't-prompt setting is on, acts at once. TakeAction
 * sends every selected item through QuarantineItem, writes one history row with the success count
 * and reloads the list. SelectionHandler, which matches the models' SelectionEvent signature,
 * counts selected rows to drive IsItemSelected. SortHandler alternates ascending and descending
 * sorts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.SystemShield.ViewModels
{
    [Export(typeof(SSQuarantineViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class SSQuarantineViewModel : NotificationObject
    {
        private IEventAggregator m_EventAggregator;
        /// <summary>
        /// -1 means no action is chosen; the setter always resets to this so the same menu entry
        /// can be picked again.
        /// </summary>
        private int actionSelectedIndex = -1;
        /// <summary>
        /// The member order matters: ActionSelectedIndex casts its value to this enum, so index 0
        /// is Delete and index 1 is Restore.
        /// </summary>
        enum QuarantineActions
        {
            Delete,
            Restore,
        }
        /// <summary>
        /// Sort direction for the list for type 0 - Ascending, 1 - Descending
        /// </summary>
        private SortDirection m_SortDirection;

        /// <summary>
        /// Counts selected rows as reported through SelectionHandler. It is reset to 0 on each
        /// load.
        /// </summary>
        private int m_SelectedItemCount;

        [ImportingConstructor]
        public SSQuarantineViewModel(IEventAggregator eventAggregator)
        {
            try
            {
                ExitButtonCommand = new DelegateCommand(ExitButtonCommandClicked);
                DeleteConfirmCommand = new DelegateCommand(DeleteConfirmClicked);
                RestoreConfirmCommand = new DelegateCommand(RestoreConfirmClicked);
                CancelConfirmCommand = new DelegateCommand(CancelConfirmClicked);
                m_EventAggregator = eventAggregator;
                eventAggregator.GetEvent<SSQuarantineSelectedEvent>().Subscribe(OnViewLoadedEvent);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Closes whichever confirmation dialog is open without acting on any item.
        /// </summary>
        private void CancelConfirmClicked()
        {
            ConfirmDeleteDialog = false;
            ConfirmRestoreDialog = false;
        }

        /// <summary>
        /// The dialog is closed before the action runs. ConfirmAction also calls this directly when
        /// the restore prompt is turned off.
        /// </summary>
        private void RestoreConfirmClicked()
        {
            ConfirmRestoreDialog = false;
            TakeAction(QuarantineActions.Restore);
        }

        private void DeleteConfirmClicked()
        {
            ConfirmDeleteDialog = false;
            TakeAction(QuarantineActions.Delete);
        }

        public ICommand ExitButtonCommand { get; set; }
        public ICommand DeleteConfirmCommand { get; set; }
        public ICommand RestoreConfirmCommand { get; set; }
        public ICommand CancelConfirmCommand { get; set; }

        /// <summary>
        /// Being async void, this returns to the event publisher at the await, and faults from the
        /// background load are caught by the surrounding try. ssModels is replaced through the
        /// field, so no change notification fires until something assigns SSModels.
        /// </summary>
        private async void OnViewLoadedEvent(int id)
        {
            if (!EntitlementController.IsSystemShield) return;

            // IsItemSelected is not cleared here, so it keeps its old value until the next
            // selection change runs SelectionHandler.
            m_SelectedItemCount = 0;
            ssModels = new ObservableCollection<SSQuarantineModel>();
            try
            {
                await Task.Run(() => StartAVQuarantine());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// The count rises on each select and falls on each deselect. For example, selecting two
        /// rows and deselecting one leaves 1, so IsItemSelected stays true; a deselect at 0 would
        /// give -1 and is clamped back to 0.
        /// </summary>
        private void SelectionHandler(bool isSelected)
        {
            if (isSelected)
            {
                m_SelectedItemCount++;
            }
            else
            {
                m_SelectedItemCount--;
                // There could be times when interactions fall out of sync
                if (m_SelectedItemCount < 0)
                {
                    m_SelectedItemCount = 0;
                }
            }

            if (m_SelectedItemCount > 0)
            {
                IsItemSelected = true;
            }
            else
            {
                IsItemSelected = false;
            }
        }

        private void ExitButtonCommandClicked()
        {
            talnenia.Infrastructure.AppContext.ShowMainControl();
        }

        public int ActionSelectedIndex
        {
            get { return actionSelectedIndex; }
            // Any non-negative value reaches ConfirmAction; 0 takes the delete path, and every
            // other value takes the restore path.
            set
            {
                // check for user confirmation here.
                if (value >= 0)
                    ConfirmAction((QuarantineActions)value);
                // Resetting to -1 and notifying clears the bound selector, so choosing the same
                // action again fires this setter again.
                actionSelectedIndex = -1;
                RaisePropertyChanged(() => ActionSelectedIndex);
            }
        }
        private void ConfirmAction(QuarantineActions actionId)
        {
            if (actionId == QuarantineActions.Delete)
            {
                // The stored flag is assigned through the property, and that setter writes the
                // value back to the user settings table, so each check also rewrites the same
                // setting.
                DeleteDontPromptAgainChecked = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DeleteDontPromptAgainChecked);
                if (!DeleteDontPromptAgainChecked)
                {
                    ConfirmDeleteDialog = true;
                    return;
                }
                else
                {
                    // The prompt is turned off, so the delete runs now. DeleteConfirmClicked also
                    // clears a dialog flag that is already false.
                    DeleteConfirmClicked();
                }
            }
            else
            {
                RestoreDontPromptAgainChecked = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.RestoreDontPromptAgainChecked);
                if (!RestoreDontPromptAgainChecked)
                {
                    ConfirmRestoreDialog = true;
                    return;
                }
                else
                {
                    RestoreConfirmClicked();
                }
            }
        }

        private ObservableCollection<SSQuarantineModel> ssModels;
        public ObservableCollection<SSQuarantineModel> SSModels
        {
            get { return ssModels; }
            set
            {
                ssModels = value;
                RaisePropertyChanged(() => SSModels);
            }
        }

        private bool selectAllItems;

        /// <summary>
        /// Only selected items whose QuarantineItem call returns true are counted; with three
        /// selected and two succeeding, the history row records "2". The loop enumerates SSModels
        /// directly, so items must not be added to or removed from it during the loop, or the
        /// enumeration throws.
        /// </summary>
        private void TakeAction(QuarantineActions actionId)
        {
            int actionItems = 0;
            foreach (SSQuarantineModel model in SSModels)
            {
                if (model.IsSelected)
                {
                    if (QuarantineItem(model, actionId))
                        actionItems++;
                }
            }

            // No history row is written when nothing succeeded, but the list is still reloaded
            // below.
            if (actionItems > 0)
            {
                string actionPerformed = (actionId == QuarantineActions.Delete)
                                        ? Resources.SS_Action_Deleted
                                        : Resources.SS_Action_Restored;
                // The tick count of Utils.DateTimeNow, as a string, becomes the history row's Id.
                string Id = Utils.DateTimeNow.Ticks.ToString();
                UserDBController.Instance.InsertHistory(ControllerConstants.SystemShieldToolId,
                                                actionPerformed,
                                                actionItems.ToString(),
                                                Resources.SS_Action_ProcessQuarantine,
                                                Id,
                                                actionPerformed
                                               );
            }

            // The list is reloaded after every action, successful or not, and the reload runs on
            // the calling thread.
            StartAVQuarantine();
        }

        public bool SelectAllItems
        {
            get
            {
                return selectAllItems;
            }
            set
            {
                // Each item's IsSelected setter fires its SelectionEvent, so selection bookkeeping
                // runs once per row.
                selectAllItems = value;                
                RaisePropertyChanged(() => SelectAllItems);
                foreach (var items in ssModels)
                {
                    items.IsSelected = value;
                }
                // Assigning the same collection back raises PropertyChanged for SSModels so
                // bindings refresh.
                SSModels = ssModels;   
            }
        }

        /// <summary>
        /// Each call sorts with the current direction and then flips it, so two clicks on one
        /// header sort one way and then the other. The direction is shared by all columns, so a
        /// click on a different header continues the alternation.
        /// </summary>
        public void SortHandler(string sortBy)
        {
            if (m_SortDirection == SortDirection.Ascending)
            {
                SortAscending(sortBy);
                m_SortDirection = SortDirection.Descending;
            }
            else
            {
                SortDescending(sortBy);
                m_SortDirection = SortDirection.Ascending;
            }
        }

        #region Sorting

        /// <summary>
        /// The header text is matched against localized resource strings, and each header orders by
        /// the property in its branch; for example, the Name header orders by Reason. OrderBy is
        /// stable, so rows with equal keys keep their relative order.
        /// </summary>
        private void SortAscending(string sortBy)
        {
            try
            {
                List<SSQuarantineModel> models = new List<SSQuarantineModel>();
                List<SSQuarantineModel> items = ssModels.ToList();
                if (sortBy.Equals(Resources.Name))
                {
                    models = items.OrderBy(o => o.Reason).ToList();
                }
                else if (sortBy.Equals(Resources.Path))
                {
                    models = items.OrderBy(o => o.Name).ToList();
                }
                else if (sortBy.Equals(Resources.Type))
                {
                    models = items.OrderBy(o => o.SizeH).ToList();
                }
                else if (sortBy.Equals(Resources.Quarantined))
                {
                    models = items.OrderBy(o => o.Date).ToList();
                }
                else if (sortBy.Equals(Resources.Discovered_by))
                {
                    models = items.OrderBy(o => o.Owner).ToList();
                }

                // An unmatched header or an empty list leaves models empty, so SSModels stays as
                // it was.
                if (models.Count > 0)
                {
                    // Update the source so that the selected items will retain their status
                    SSModels = new ObservableCollection<SSQuarantineModel>(models);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.None, true);
            }
        }

        /// <summary>
        /// This mirrors SortAscending key for key but uses OrderByDescending.
        /// </summary>
        private void SortDescending(string sortBy)
        {
            try
            {
                List<SSQuarantineModel> models = new List<SSQuarantineModel>();
                List<SSQuarantineModel> items = ssModels.ToList();
                if (sortBy.Equals(Resources.Name))
                {
                    models = items.OrderByDescending(o => o.Reason).ToList();
                }
                else if (sortBy.Equals(Resources.Path))
                {
                    models = items.OrderByDescending(o => o.Name).ToList();
                }
                else if (sortBy.Equals(Resources.Type))
                {
                    models = items.OrderByDescending(o => o.SizeH).ToList();
                }
                else if (sortBy.Equals(Resources.Quarantined))
                {
                    models = items.OrderByDescending(o => o.Date).ToList();
                }
                else if (sortBy.Equals(Resources.Discovered_by))
                {
                    models = items.OrderByDescending(o => o.Owner).ToList();
                }

                if (models.Count > 0)
                {
                    // Update the source so that the selected items will retain their status
                    SSModels = new ObservableCollection<SSQuarantineModel>(models);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.None, true);
            }
        }

        #endregion

        private bool isItemSelected;
        /// <summary>
        /// SelectionHandler sets this to true while at least one row is counted as selected.
        /// </summary>
        public bool IsItemSelected
        {
            get { return isItemSelected; }
            set
            {
                isItemSelected = value;
                RaisePropertyChanged(() => IsItemSelected);
            }
        }

        private bool confirmRestoreDialog;
        public bool ConfirmRestoreDialog
        {
            get { return confirmRestoreDialog; }
            set
            {
                confirmRestoreDialog = value;
                RaisePropertyChanged(() => ConfirmRestoreDialog);
            }
        }

        private bool confirmDeleteDialog;
        public bool ConfirmDeleteDialog
        {
            get { return confirmDeleteDialog; }
            set
            {
                confirmDeleteDialog = value;
                RaisePropertyChanged(() => ConfirmDeleteDialog);
            }
        }

        private bool restoreDontPromptAgainChecked;
        public bool RestoreDontPromptAgainChecked
        {
            get { return restoreDontPromptAgainChecked; }
            set
            {
                restoreDontPromptAgainChecked = value;
                // Every assignment is saved to the user settings table, including the assignment
                // ConfirmAction makes when it reads the value.
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.RestoreDontPromptAgainChecked, value.ToString(), true);
                RaisePropertyChanged(() => RestoreDontPromptAgainChecked);
            }
        }


        private bool deleteDontPromptAgainChecked;
        public bool DeleteDontPromptAgainChecked
        {
            get { return deleteDontPromptAgainChecked; }
            set
            {
                deleteDontPromptAgainChecked = value;
                // As with the restore flag, every assignment here is also saved to the user
                // settings table.
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DeleteDontPromptAgainChecked, value.ToString(), true);
                RaisePropertyChanged(() => DeleteDontPromptAgainChecked);
            }
        }

    }

    #region SSQuarantine Model

    /// <summary>
    /// SSQuarantine model
    /// </summary>
    public class SSQuarantineModel : NotificationObject
    {
        /// <summary>
        /// This public delegate field is invoked with the new value whenever IsSelected is set;
        /// null means nobody is listening.
        /// </summary>
        public Action<bool> SelectionEvent;
        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private string reason;        
        public string Reason
        {
            get { return reason; }
            set
            {
                reason = value;
                RaisePropertyChanged(() => Reason);
            }
        }

        private DateTime date;
        public DateTime Date
        {
            get { return date; }
            set
            {
                date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        private string owner;
        public string Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                RaisePropertyChanged(() => Owner);
            }
        }

        private int sizeH;
        public int SizeH
        {
            get { return sizeH; }
            set
            {
                sizeH = value;
                RaisePropertyChanged(() => SizeH);
            }
        }

        private int sizeL;
        public int SizeL
        {
            get { return sizeL; }
            set 
            {
                sizeL = value;
                RaisePropertyChanged(() => SizeL);
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The value is stored and notified before the callback runs, so a listener that
                // reads IsSelected sees the new value. The callback fires on every set, including
                // a set to the current value.
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                if (SelectionEvent != null)
                {
                    SelectionEvent(value);
                }
            }
        }
    }

    #endregion

}
