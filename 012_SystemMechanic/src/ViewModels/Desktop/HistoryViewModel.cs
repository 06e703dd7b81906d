/*
 * Builds the list of history entries for a reports view and opens the SafetyNet tool on command.
 * As a shared part, the view model fills a dictionary that maps tool IDs to description templates
 * when it is created. Each HistorySelectedEvent then reloads rows from the user database
 * controller and keeps only rows whose tool ID has a template. Each kept row gets its template
 * formatted with its item count, and the list is published in reverse order through HistoryItems
 * with a change notification. HistoryToolResult holds one formatted row and formats its timestamp
 * each time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;

namespace SM.Reports.ViewModels
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(HistoryViewModel))]
    public partial class HistoryViewModel : NotificationObject
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        [ImportingConstructor]
        public HistoryViewModel(IEventAggregator eventAggregator)
        {
            // This empty instance is replaced by the filled dictionary that
            // PrepareHistoryDescriptionList builds at the end of the constructor.
            _historyDictionary = new Dictionary<string, string>();
            _eventAggregator = eventAggregator;

            //Register to the HistorySelectedEvent
            eventAggregator.GetEvent<HistorySelectedEvent>().
                        Subscribe(OnViewLoadedEvent);

            // Binding this command to a button runs SafetyNetClicked with no parameter.
            SafetyNetButtonCommand = new DelegateCommand(SafetyNetClicked);
            PrepareHistoryDescriptionList();
        }

        #endregion

        #region Public Props
        /// <summary>
        /// Gets or sets the SafetyNetButtonCommand
        /// </summary>
        /// <value>
        /// Lauches the SafetyNet tool
        /// </value>
        public ICommand SafetyNetButtonCommand { get; set; }

        #endregion

        #region Events Handling

        /// <summary>
        /// Handles the SafetyNetClicked event - launches the SafetyNet tool
        /// </summary>
        private void SafetyNetClicked()
        {
            // Shows the SafetyNet view through AppContext, passing the SafetyNet label and the
            // SafetyNetSelectedEvent taken from the injected aggregator.
            AppContext.DisplayFullView(
                new ViewContext(_safetyNetToolLabel,
                                String.Empty, _eventAggregator.GetEvent<SafetyNetSelectedEvent>(), 0), true);
        }

        /// <summary>
        /// Populate the history list
        /// </summary>
        private void PopulateHistoryItems()
        {
            // Any exception here is logged at low priority and then swallowed, so HistoryItems
            // keeps whatever list it held before the failure.
            try
            {
                // The history table is refreshed before its Data is read, so each selection of the
                // view picks up entries recorded since the last load.
                UserDBController.Instance.PrepareHistory();

                var historyConents = UserDBController.Instance.HistoryTable.Data;

                // With no rows, the method returns without assigning HistoryItems, so a previously
                // shown list stays in place.
                if (historyConents == null || historyConents.Length == 0)
                    return;

                var tempList = new List<HistoryToolResult>();

                foreach (var content in historyConents)
                {
                    // Rows with an empty tool ID, or one missing from the dictionary, are dropped;
                    // the ContainsKey check also keeps the indexer below from throwing
                    // KeyNotFoundException.
                    if (!String.IsNullOrEmpty(content.ToolID) &&
                        _historyDictionary.ContainsKey(content.ToolID))
                    {
                        // The template's placeholder takes the item count; for example, a template
                        // like "{0} items removed" with ItemsCount "12" gives "12 items removed".
                        var description = string.Format(
                            _historyDictionary[content.ToolID], content.ItemsCount);
                        tempList.Add(
                            new HistoryToolResult(content.ToolID, 
                                                  description, content.ItemsCount, content.Type, 
                                                  content.TimeStamp, content.ActionDescr));
                    }
                }
                // The rows are shown in the reverse of the table's order: table rows A, B, C
                // become C, B, A.
                tempList.Reverse();
                // A new list is assigned on every load, so the setter's reference check passes and
                // bound views are notified.
                HistoryItems = tempList;
            }
            catch (Exception exception)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), exception,
                            Microsoft.Practices.Prism.Logging.Category.Exception,
                            Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// This is a callback for the history selected event
        /// </summary>
        private void OnViewLoadedEvent(int toolId)
        {
            //It will populate the history items every time the 
            //history view is selected (To Capture new events)
            PopulateHistoryItems();
        }

        /// <summary>
        /// Prepare description list
        /// </summary>
        private void PrepareHistoryDescriptionList()
        {
            // Keys are strings so they can be compared directly with each row's ToolID. Add throws
            // ArgumentException on a duplicate key, so every constant used below must differ from
            // the numeric keys.
            _historyDictionary = new Dictionary<string, string>();
            _historyDictionary.Add(30.ToString(), Resources.History_Template_Internet_Removed);
            _historyDictionary.Add(40.ToString(), Resources.History_Template_Windows_Removed);
            _historyDictionary.Add(60.ToString(), Resources.History_Template_Registry_repair);
            _historyDictionary.Add(140.ToString(), Resources.History_Template_Memory_Mechanic);
            _historyDictionary.Add(190.ToString(), Resources.History_Template_Disk_Defragmentor);
            _historyDictionary.Add(130.ToString(), Resources.History_Template_Security_Opt_repair);
            _historyDictionary.Add(410.ToString(), Resources.History_Template_Broken_Internet_Connection);
            _historyDictionary.Add(400.ToString(), Resources.History_Template_NetBooster_optimized);
            _historyDictionary.Add(90.ToString(), Resources.History_Template_Startup_Opt_Unnecessary_off);
            _historyDictionary.Add(ControllerConstants.EntitlementToolId, Resources.History_Template_Entitlement_Updated);
            _historyDictionary.Add(ControllerConstants.AppUpdateToolId, Resources.History_Template_App_updated);
            _historyDictionary.Add(ControllerConstants.AVDefsToolId, Resources.History_Template_AVDefs_updated);
            _historyDictionary.Add(ControllerConstants.TUDsDefsToolId, Resources.History_Template_TUDs_updated);
        }
        #endregion

        #region Private Fields

        private Dictionary<string, string> _historyDictionary;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// This label becomes the caption of the SafetyNet view opened by SafetyNetClicked.
        /// </summary>
        private string _safetyNetToolLabel = SMCommon.SMConstants.SafetyNetViewName;
        #endregion

        #region Getters
        /// <summary>
        /// List of all history items
        /// </summary>
        public List<HistoryToolResult> HistoryItems
        {
            get { return _historyItems; }
            set
            {
                // This is a reference comparison only. Changing the current list in place and
                // assigning it again raises no notification.
                if (_historyItems == value)
                    return;

                _historyItems = value;
                // The lambda names the property for the notification, so a rename stays checked at
                // compile time.
                RaisePropertyChanged(() => HistoryItems);
            }
        }
        #endregion
        #region Private Props
        private List<HistoryToolResult> _historyItems;
        #endregion
    }

    /// <summary>
    /// History Tool Result for reporting
    /// </summary>
    public class HistoryToolResult
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="toolID"></param>
        /// <param name="toolName"></param>
        /// <param name="itemsCount"></param>
        /// <param name="type"></param>
        /// <param name="timeStamp"></param>
        /// <param name="actionDescr"></param>
        public HistoryToolResult(string toolID,
            string toolName,
            string itemsCount,
            string type,
            string timeStamp,
            string actionDescr)
        {
            // All six values are stored as given, with no checks; the display name is the
            // formatted description built by the view model.
            _toolId = toolID;
            _displayName = toolName;
            _itemsCount = itemsCount;
            _type = type;
            _timeStamp = timeStamp;
            _actionDescription = actionDescr;
        }
        #endregion
        #region Public Prop
        /// <summary>
        /// Gets the DisplayName
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }
        /// <summary>
        /// Gets the ActionDescription
        /// </summary>
        public string ActionDescription
        {
            get { return _actionDescription; }
        }

        /// <summary>
        /// Gets the ItemsCount
        /// </summary>
        public string ItemsCount
        {
            get { return _itemsCount; }
        }

        /// <summary>
        /// Gets the Type
        /// </summary>
        public string Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Gets the ToolId
        /// </summary>
        public string ToolID
        {
            get { return _toolId; }
        }

        /// <summary>
        /// Gets the TimeStamp
        /// </summary>
        public string TimeStamp
        {
            // The raw timestamp is kept, and Utils.GetDateAndTimeString formats it again on every
            // read.
            get { return Utils.GetDateAndTimeString(_timeStamp); }
        }
        #endregion

        #region Private Props
        private string _itemsCount;
        private string _type;

        private string _toolId;

        private string _timeStamp;
        private string _displayName;
        private string _actionDescription;
        #endregion
    }
}
