/*
 * Holds the state behind the safety net list, where recorded tool actions can be rolled back or
 * discarded. When SafetyNetSelectedEvent fires, the list is rebuilt from the Settings.UndoData
 * entries, each a timestamp key with a JSON payload, and the first entry is selected. The bound
 * UndoSelectedIndex works as an action picker: 0 rolls back the selected entry on a worker thread
 * and 1 deletes it. A rollback that returns a non-null result also removes the entry and rewrites
 * the tool's hide-expiry setting if that setting has not yet expired.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.Controller;
using talnenia.SDKModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SM.Reports.ViewModels
{
    /// <summary>
    /// MEF exports one shared instance, so every importer gets the same list and the same event
    /// subscription.
    /// </summary>
    [Export(typeof(SafetyNetViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SafetyNetViewModel : NotificationObject
    {
        #region "members"

        IEventAggregator eventAggregator;
        /// <summary>
        /// Parses one undo entry's JSON. Any failure is swallowed, so properties assigned before
        /// the failing step keep their values and later ones stay at their defaults (null strings,
        /// ToolID 0).
        /// </summary>
        public class SafetyNetItem
        {
            public string Action { get; }
            public string ToolName { get; }
            public string TimeStamp { get; }
            /// <summary>
            /// Computed from TimeStamp on every read, not stored.
            /// </summary>
            public string Time => Utils.GetDateAndTimeString(TimeStamp);
            public string Source { get; }
            public int ToolID { get; }

            public SafetyNetItem(string timeStamp, string rawData)
            {
                try
                {
                    // Dynamic access over the parsed JSON, so each member read below is resolved
                    // at run time.
                    dynamic jSonObj = JsonConvert.DeserializeObject<object>(rawData);
                    Action = jSonObj.ActionName;
                    ToolName = jSonObj.ToolName;
                    ToolID = jSonObj.ToolID;
                    TimeStamp = timeStamp;

                    // A missing Source, or one that is an object or array, is not a JValue and
                    // falls back to Resources.Manual.
                    if (jSonObj.Source is JValue)
                        Source = jSonObj.Source;
                    else
                    {
                        Source = Resources.Manual;
                    }
                }
                catch { }
            }
        }

        public ICommand ExitButtonCommand { get; set; }

        #endregion

        #region "construction"

        [ImportingConstructor]
        public SafetyNetViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            // Each event reloads the list; the payload passed to the handler is not used.
            this.eventAggregator.GetEvent<SafetyNetSelectedEvent>().Subscribe(OnViewLoadedEvent);

            ExitButtonCommand = new DelegateCommand(ExitButtonClick);
            _safetyNetItems = new ObservableCollection<SafetyNetItem>();
            // -1 means no action is currently picked.
            _undoSelectedIndex = -1;
        }

        #endregion

        #region "event handlers"

        private void OnViewLoadedEvent(object toolId)
        {
            try
            {
                // Cleared first so repeated loads do not duplicate entries. Entries are added in
                // storage index order, 0 to Count-1.
                SafetyNetItems.Clear();
                var settingsData = Settings.UndoData;
                int count = settingsData.Count;
                for (int i = 0; i < count; i++)
                {
                    var tuple = settingsData.GetAt(i);
                    SafetyNetItems.Add(new SafetyNetItem(tuple.Item1, tuple.Item2));
                }

                if (SafetyNetItems.Count > 0)
                {
                    SelectedResultModel = SafetyNetItems[0];
                }
            }
            catch (Exception x)
            {
                // On failure the list keeps whatever was added before the exception.
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }

        private void ExitButtonClick()
        {
            talnenia.Infrastructure.AppContext.DisplayPreviousView();
        }

        #endregion

        #region "undo button handlers"

        private ObservableCollection<SafetyNetItem> _safetyNetItems;
        public ObservableCollection<SafetyNetItem> SafetyNetItems
        {
            get
            {
                return _safetyNetItems;
            }
            set
            {
                if (_safetyNetItems != value)
                {
                    _safetyNetItems = value;
                    RaisePropertyChanged(() => this.SafetyNetItems);
                }
            }
        }

        SafetyNetItem _selectedResultModel;
        public SafetyNetItem SelectedResultModel
        {
            get
            {
                return _selectedResultModel;
            }
            set
            {
                _selectedResultModel = value;
                RaisePropertyChanged(() => this.SelectedResultModel);
            }
        }

        int _undoSelectedIndex;
        public int UndoSelectedIndex
        {
            get
            {
                return _undoSelectedIndex;
            }
            set
            {
                // 0 starts an undo and 1 removes the selection; any other value only resets.
                if (value == 0)
                {
                    // Fire-and-forget: the setter returns before the rollback finishes.
                    StartUndoRepairThread();
                }
                else if (value == 1)
                {
                    if (SelectedResultModel != null)
                    {
                        RemoveSelectedItem();
                    }
                }

                // Always reset to -1 and re-announced, so the bound control clears and picking the
                // same option again runs the setter again.
                _undoSelectedIndex = -1;
                RaisePropertyChanged(() => this.UndoSelectedIndex);
            }
        }

        private void RemoveSelectedItem()
        {
            try
            {
                if (SelectedResultModel != null)
                {
                    // Storage removal comes first, and the list changes only if it reports
                    // success. The list is replaced with a filtered copy, which raises
                    // SafetyNetItems change. Example: items A, B, C with B selected gives a new
                    // list A, C, and A becomes selected.
                    if (Settings.UndoData.Remove(SelectedResultModel.TimeStamp))
                    {
                        SafetyNetItems = new ObservableCollection<SafetyNetItem>(SafetyNetItems.Where(i => i != SelectedResultModel));
                    }
                    // Runs even when storage removal failed, so the selection moves to the first
                    // item either way.
                    if (SafetyNetItems.Count > 0)
                    {
                        SelectedResultModel = SafetyNetItems[0];
                    }
                }
            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }

        private async void StartUndoRepairThread()
        {
            try
            {
                // Runs PerformUndoRepair on the thread pool.
                await Task.Run(() => { PerformUndoRepair(); });
            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }

        public void PerformUndoRepair()
        {
            try
            {
                if (SelectedResultModel != null)
                {
                    // The stored payload is looked up by the selected entry's TimeStamp, with an
                    // empty string if absent. The numeric ToolID is cast to ToolEnum, converted
                    // into a tool result and passed to Rollback.
                    String toolResult = Settings.UndoData.GetProperty(SelectedResultModel.TimeStamp, String.Empty);
                    ToolEnum toolId = (ToolEnum)SelectedResultModel.ToolID;
                    ToolModelBase tool = new ToolModelBase(toolId);
                    ToolResultModelBase toolResultModelB = SDKModel.ConvertToToolResult(tool.ToolID, toolResult);
                    toolResultModelB = tool.Rollback(toolResultModelB);

                    // A non-null rollback result counts as success; otherwise the entry stays in
                    // the list.
                    if (toolResultModelB != null)
                    {
                        // Removes the entry from storage and from the list before the hide setting
                        // is touched.
                        RemoveSelectedItem();
                        // Unhide safety net tools
                        UnHideToolResult(toolId);
                    }
                }
            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }

        private void UnHideToolResult(ToolEnum toolId)
        {
            try
            {
                // The per-tool key is the CreditHideToolExpiryDate value, then "_", then the
                // numeric tool id; tool 7 gives "<value>_7".
                string expiryDateSetting = Settings.UserData.CreditHideToolExpiryDate + "_" + (int)toolId;
                string expiryDateString = Settings.UserData.GetProperty(expiryDateSetting, String.Empty);
                if (!String.IsNullOrEmpty(expiryDateString))
                {
                    DateTime expiryDate = Utils.ConvertToDate(expiryDateString);
                    // Positive means the stored expiry is still in the future.
                    double expiryTime = (expiryDate - Utils.DateTimeNow).TotalSeconds;
                    if (expiryTime > 0)
                    {
                        // Reached only for an unexpired entry: passes the current time's Ticks as
                        // text, together with the per-tool key, to SetProperty.
                        Settings.UserData.SetProperty(Utils.DateTimeNow.Ticks.ToString(), expiryDateSetting);
                    }
                }
            }
            catch (Exception x)
            {
                // Errors are logged and do not undo the removal that already happened.
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }

        }

        #endregion
    }
}
