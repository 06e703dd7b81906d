/*
 * Models a tool and its nested sub-tools from JSON config fetched through SDKModel.ToolManager,
 * and exposes bindable selection and progress state. The profile-aware constructor reads the
 * config, looks up the named profile and builds child models recursively, and every model in one
 * tree shares a single FlatToolList keyed by tool id. Selection changes are pushed down through
 * Tools and reported up through Parent, and a model with children saves its selection back to the
 * tool config. Analyze, Repair and Rollback build a JSON request and go through PerformAction,
 * which registers this object as the COM progress sink, sets the active profile, runs the action
 * and converts the result. The sink callbacks use the tool id they receive to find the model in
 * FlatToolList, update its progress fields and raise events, and QueryCancel reads the flag that
 * CancelAction sets.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Windows.Controls;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using SMCommon;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Data;

using System.Windows;



namespace talnenia.SDKModels
{
    public class ToolModelBase : BindableBase, IToolProgressSink
    {
        /// <summary>
        /// Parsed tool config, set only by the profile-aware constructor; the profile and sub-tool
        /// lookup reads its "profiles" section.
        /// </summary>
        protected JObject RawConfig; 
        /// <summary>
        /// Profile key used when saving selection state and as the default profile passed to
        /// PerformAction.
        /// </summary>
        public string ProfileName;
        #region State

        /// <summary>
        /// Backing selection value; null is read as selected by IsAnySelected, GetSelectedTools and
        /// SaveSelectionState through "?? true".
        /// </summary>
        protected bool? isSelected;

        public string Name { get; set; }
        public ToolEnum ToolID { get; set; }

        /// <summary>
        /// Table used by PerformAction to store results and by ReadToolResult to read them; virtual
        /// so a derived model can use its own table.
        /// </summary>
        public virtual string DBTable => ControllerTables.HomePageTable;
        public string ShortName { get; set; }
        public string Verb { get; private set; }
        public string Description { get; set; }
        public string ProblemDescription { get; set; }

        private int currentProgress;
        public int CurrentProgress
        {
            get { return currentProgress; }
            set { SetProperty(ref currentProgress, value); }
        }

        private string progressText;
        public string ProgressText
        {
            get { return progressText; }
            set { SetProperty(ref progressText, value); }
        }

        private string actionText;
        public string ActionText
        {
            get { return actionText; }
            set { SetProperty(ref actionText, value); }
        }

        /// <summary>
        /// One dictionary shared by a whole tool tree, keyed by int tool id, so sink callbacks can
        /// map an incoming id to the model it belongs to; Add throws on a duplicate id.
        /// </summary>
        public Dictionary<int, ToolModelBase> FlatToolList;

        private bool isToolRunning;
        public bool IsToolRunning
        {
            get { return isToolRunning; }
            set { SetProperty(ref isToolRunning, value); }
        }

        private bool isToolCanceling;
        public bool IsToolCanceling
        {
            get { return isToolCanceling; }
            set { SetProperty(ref isToolCanceling, value); }
        }

        public ToolList Tools { get; set; }
        /// <summary>
        /// Set only by the profile-aware constructor; a null Parent marks the top-level model in
        /// SelectionChanged.
        /// </summary>
        protected ToolModelBase Parent;

        /// <summary>
        ///  Result card will display this
        /// </summary>
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Taken from the config's "enabled" value, false when the config is empty; the parent
        /// leaves out sub-tools whose value is false.
        /// </summary>
        internal bool IsEnabled = false;
        /// <summary>
        /// True while the IsSelected setter is pushing a value into Tools, so any SelectionChanged
        /// calls made during that push return early.
        /// </summary>
        protected bool UpdatingChildrens = false;
        /// <summary>
        /// Filled from the matched profile's options.repair_credit when that value is present.
        /// </summary>
        public  int RepairCredit = 0;
        private bool showProgress;
        /// <summary>
        /// Treats an unknown (null) selection as selected.
        /// </summary>
        public bool IsAnySelected
        {
            get
            {
                return IsSelected ?? true;
            }

        }
        /// <summary>
        /// Is delete , repair running in Progress
        /// </summary>
        public bool ShowProgress
        {
            get
            {
                // Progress shows only when the flag is set and the tool is not explicitly
                // deselected; a null selection counts as selected.
                if (showProgress)
                    return IsSelected ?? true;
                return false;

            }
            set { SetProperty(ref showProgress, value); }
        }
        /// <summary>
        /// controls bound to this should set mode to two way to send events both above and below.
        /// </summary>
        public bool? IsSelected
        {
            get {
                // A model with children takes its selection from Tools and ignores its own field
                // when reading.
                if (Tools?.Count > 0)
                    return Tools.IsSelected;
                return isSelected; }
            set {
                // suppress recursive parent/sub-tool propagation
                if (Tools?.Count > 0)
                {
                    // The flag is raised around the push so notifications from the children do not
                    // re-enter this model.
                    UpdatingChildrens = true;
                    Tools.IsSelected = value;
                    UpdatingChildrens = false;
                }
                // SelectionChanged raises IsSelected explicitly, because the getter may return the
                // Tools value rather than the field that SetProperty compares.
                SetProperty(ref isSelected, value);
                SelectionChanged();
            } 
        }
        
        
        public DelegateCommand ToolCancelCommand { get; set; }

        private void SelectionChanged()
        {
            // Skips work while a parent is still pushing its selection down.
            if (UpdatingChildrens) return;

            OnPropertyChanged(() => IsSelected);
            // The top-level model raises IsAnySelected; a sub-tool forwards the change up so each
            // ancestor raises its derived IsSelected.
            if (Parent == null)
                OnPropertyChanged(() => IsAnySelected);
            else
                Parent?.SelectionChanged();

            // Only models with children save, since their state is the list of child selections.
            if (Tools?.Count > 0)
            {
                SaveSelectionState();
            }
        }
        protected void SaveSelectionState()
        {
            try
            {
                // Builds {"selected_items":{profile:{"<id>":{"selected":bool}}}}; for example,
                // children 5 (selected) and 7 (null) under profile P give
                // {"P":{"5":{"selected":true},"7":{"selected":true}}}.
                JObject jobj = new JObject();

                foreach (var item in this.Tools.Select(o => new { tool_id = o.ToolID, selected = o.IsSelected ?? true }))
                {
                    jobj[((int)item.tool_id).ToString()] = new JObject { ["selected"] = item.selected };
                }
                JObject profiles = new JObject
                {
                    ["selected_items"] = new JObject
                    {
                        [ProfileName] = jobj
                    }
                };

                // Saved under this model's own tool id; any failure is swallowed, so the in-memory
                // selection still changes.
                SDKModel.ToolManager.UpdateToolConfig((int)ToolID, profiles.ToString());

            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Setup Options

        /// <summary>
        /// Leaves config fields, FlatToolList and ToolCancelCommand unset.
        /// </summary>
        public ToolModelBase() { }
        /// <summary>
        /// Constructor for ToolModelBase. Reads json config and gets tool properties.
        /// </summary>
        /// <param name="toolID"></param>
        public ToolModelBase(ToolEnum toolID)
        {
            // TOOL_NONE returns before reading any config, so every field keeps its default.
            if (toolID == ToolEnum.TOOL_NONE)
                return;

            // Reads values through the dynamic JObject; a missing key yields null for the string
            // properties.
            dynamic rawConfig = JObject.Parse(SDKModel.ToolManager.GetToolConfig((int)toolID));
            ToolID = toolID;

            Name = rawConfig.tool_name;

            // Display Name
            DisplayName = rawConfig.display_name;

            // Problem description
            ProblemDescription = rawConfig.problem_description;

            // Short name
            ShortName = rawConfig.short_name;

            // Description
            Description = rawConfig.description;

            // Enabled
            IsEnabled = rawConfig.enabled;

            // Verb
            Verb = rawConfig.verb;

            // Starts a list that holds only this model, so callbacks carrying its own id resolve
            // to it.
            FlatToolList = new Dictionary<int, ToolModelBase> { { (int)ToolID, this } };
            // Wires the command to CancelAction, which sets the flag that QueryCancel reports.
            ToolCancelCommand = new DelegateCommand(CancelAction);
        }
        /// <summary>
        /// Constructor for top level ToolModel. Reads json config and gets tool properties.
        /// flatToolList should be any existing list, or null to create a new one.
        /// </summary>
        /// <param name="toolID"></param>
        /// <param name="profileName"></param>
        /// <param name="flatToolList"></param>
        ///
        public ToolModelBase(ToolEnum toolID, string profileName, Dictionary<int, ToolModelBase> flatToolList = null, ToolModelBase parent = null, bool? Selected = null)
        {
            // Get tool config
            var _rawConfig = SDKModel.ToolManager.GetToolConfig((int)toolID);

            // With no config, only IsEnabled is set before returning; a parent's loop then drops
            // this model because it is disabled.
            if (string.IsNullOrEmpty(_rawConfig))
            {
                IsEnabled = false;
                
                return;
            }

            RawConfig = JObject.Parse(_rawConfig);
            dynamic rawConfig = RawConfig;
            ProfileName = profileName;
            ToolID = toolID;

            DisplayName = rawConfig.display_name;

            // Problem description
            ProblemDescription = rawConfig.problem_description;

            // Short name
            ShortName = rawConfig.short_name;

            Verb = rawConfig.verb;

            // Description
            Description = rawConfig.description;

            // Enabled
            IsEnabled = rawConfig.enabled;

            // Keeps the link that SelectionChanged follows upward; on the next line an explicit
            // Selected overrides the config's "selected" value.
            Parent = parent;

            // Selected
            isSelected = Selected ?? rawConfig.selected;
            
            // Defaults to showing progress; the parent may override this from the entry's
            // "progress" value.
            showProgress = true;

            // Joins the caller's shared list or starts a new one; Add throws if the tool id is
            // already present.
            FlatToolList = flatToolList;
            if (FlatToolList == null)
                FlatToolList = new Dictionary<int, ToolModelBase>();
            FlatToolList.Add((int)ToolID, this);
            // Does the same thing as CancelAction: sets the cancel flag and the progress text.
            ToolCancelCommand = new DelegateCommand(
                () =>
                {
                    IsToolCanceling = true;
                    this.ProgressText = "Canceling...";
                });

            // Without a "profiles" section there are no sub-tools and Tools stays null.
            if (RawConfig["profiles"] == null) return;

            // A null profile name also skips building sub-tools.
            if (profileName != null)
            {
                dynamic profile = null;
                try
                {
                    // Picks the first profile entry whose "profile" equals profileName; with no
                    // match the constructor returns without Tools.
                    var p = RawConfig["profiles"].Where(pr => (string)pr["profile"] == profileName).Select(pr => new { Tools = pr["tools"], Options = pr["options"] });
                    if (p != null && p.Count() > 0)
                        profile = p.First();
                    else
                        return;
                }
                catch (Exception)
                {
                }
                // Repair Credits
                if (profile.Options["repair_credit"] is JValue)
                    RepairCredit = profile.Options["repair_credit"];

                // Get Tools
                if (profile.Tools is JArray)
                {
                    // Each JSON entry in the profile's tools array becomes a child model.
                    Tools = new ToolList();
                    foreach (var tool_item in profile.Tools)
                    {
                        try
                        {
                            // The entry's tool_id is cast directly to the enum.
                            var tool_config_id = (ToolEnum)tool_item.tool_id;
                            // A child inherits the parent's profile unless its entry names its own
                            // "profile".
                            string subProfileName = profileName;
                            if (tool_item.profile is JValue)
                            {
                                subProfileName = (string)tool_item.profile;
                            }

                            ToolModelBase tool_config;
                            // Junk cleaner children are built from the raw entry; other children
                            // recurse into this constructor. An entry marked "selected" false
                            // gives false; true takes the parent's state, with null read as true.
                            // For example, with the parent false and the entry true, the child is
                            // false.
                            if (this.ToolID == ToolEnum.TOOL_JUNK_CLEANER)
                                tool_config = new JunkCleanerSubTool(tool_item, FlatToolList, this, ((bool)tool_item.selected ? (isSelected ?? true) : false));
                            else
                                tool_config = new ToolModelBase(tool_config_id, subProfileName, FlatToolList, this, ((bool)tool_item.selected ? (isSelected ?? true) : false));
                            // An entry's "progress" value overrides the child's default
                            // showProgress.
                            if (tool_item.progress is JValue)
                                tool_config.ShowProgress = tool_item.progress;

                            // Disabled children are left out; an exception while building one
                            // entry skips only that entry.
                            if (tool_config.IsEnabled)
                                Tools.Add(tool_config);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // An empty list becomes null, so IsSelected reads the model's own field and
                    // the Tools?.Count checks fail.
                    if (Tools.Count == 0)
                        Tools = null;
                }
            }


        }

        /// <summary>
        /// Asks the running action to stop, as ToolCancelCommand does (QueryCancel reads the flag).
        /// </summary>
        public void CancelAction()
        {
            // QueryCancel returns this flag to the tool the next time it polls.
            IsToolCanceling = true;
            this.ProgressText = "Canceling...";
        }

        internal virtual dynamic GetSelectedTools()
        {
            // Builds {tool_id, selected, tools:[...]} recursively, with null selection sent as
            // true; tools is added only when there are children.
            dynamic selectedTool = new ExpandoObject();
            selectedTool.tool_id = this.ToolID;
            selectedTool.selected = this.IsSelected ?? true;
            if (Tools?.Count > 0)
            {
                selectedTool.tools = new List<ExpandoObject>();
                foreach (var item in this.Tools)
                {
                    dynamic tool = item.GetSelectedTools();
                    selectedTool.tools.Add(tool);
                   
                }
            }
            return selectedTool;
          

        }
        #endregion

        #region ToolManager API
        /// <summary>
        /// The Analyze() method uses the ToolManager to perform the Analyze action.
        /// If saveResults parameter is true, the tool result will be stored in database
        /// </summary>
        /// <param name="saveResult"></param>
        /// <returns></returns>
        public virtual dynamic Analyze(bool saveResult = false)
        {
           
           // The selection tree is serialized and wrapped under "selected_items" to form the
           // request parameter.
           dynamic selectedTools = GetSelectedTools();
            JObject selectedItem = new JObject { ["selected_items"] = JObject.Parse(JsonConvert.SerializeObject(selectedTools)) };

            return PerformAction(ActionEnum.ACTION_ANALYZE, selectedItem.ToString(), saveResult);

        }
        /// <summary>
        /// Perform Repair action in ToolManager. .
        /// Tools and tool items are retrieved from analysisResult parameter.
        /// It will store the result if the saveResult parameter is true.
        /// </summary>
        /// <param name="analysisResult"></param>
        /// <param name="saveResult"></param>
        /// <returns></returns>
        public virtual dynamic Repair(ToolResultModelBase analysisResult, bool saveResult = false, string historyType = "")
        {
             
            // Without an analysis result the request is just "{}".
            dynamic selectedItems = null;
            JObject requestParam = new JObject();

            if (analysisResult != null )
            {
                selectedItems = analysisResult.GetSelectedItems();
                // Repair acts only on the items the analysis result reports as selected.
                requestParam["selected_items"] = JObject.Parse(JsonConvert.SerializeObject(selectedItems));
            }


            return PerformAction(ActionEnum.ACTION_REPAIR, requestParam.ToString(), saveResult, historyType);
        }
        /// <summary>
        /// Perform Rollback action in Tool manager. Result of repair should be passed.
        /// Only rollback capable tool will execute.
        /// </summary>
        /// <param name="repairResult"></param>
        /// <returns></returns>
        public virtual dynamic Rollback(ToolResultModelBase repairResult)
        {
            JObject request = new JObject();
            // A null result returns null without contacting the tool.
            if (repairResult == null)
                return null;
            // A result from a different tool is rejected before any action runs.
            if (this.ToolID != repairResult.ToolID)
            {
                throw new ArgumentException(string.Format("Tool model {0} not matching result model {1}.",
                    this.GetType().Name, repairResult.GetType().Name));
            }
            // Only a repair result can be rolled back; any other action throws.
            if (ActionEnum.ACTION_REPAIR != repairResult.Action)
            {
                throw new ArgumentException("Incorrect snapshot");
            }
            // Uses the profile stored in the repair result rather than this.ProfileName; the
            // result is not saved.
            return PerformAction(repairResult.ProfileName, ActionEnum.ACTION_ROLLBACK, request.ToString());

        }
        /// <summary>
        /// All the tools actions are performed using this method. 
        /// It performs actions by calling performAction method of the ToolManager
        /// </summary>
        /// <param name="action"></param>
        /// <param name="Param"></param>
        /// <param name="saveResult"></param>
        /// <returns></returns>
        internal dynamic PerformAction(string profileName, ActionEnum action, string Param = "", bool saveResult = false, string historyType = "")
        {
            // Pending is raised first and cleared in the outer finally, so listeners see it
            // cleared even when an exception propagates.
            GlobalSDKEvents.FirePendingActionEvent(this.ToolID, action, true);
            ToolResultModelBase toolResult = null;
            try
            {
                IConnectionPointContainer cpContainer;
                // IID of the sink interface, used to find the tool's matching connection point.
                var iidProgressSink = typeof(IToolProgressSink).GUID;
                ITool tool = null;

                // If the manager returns nothing usable as ITool, nothing runs and the method
                // returns null.
                if ((tool = SDKModel.ToolManager.GetTool((int)this.ToolID) as ITool) != null)
                {
                    cpContainer = (IConnectionPointContainer)tool;
                    IConnectionPoint cp;
                    cpContainer.FindConnectionPoint(ref iidProgressSink, out cp);
                    int cookie;
                    // While the sink is registered, the tool calls back into ActionBegin,
                    // ActionProgress, QueryCancel and the other sink methods.
                    cp.Advise(this, out cookie);
                    try
                    {
                        // The action runs only when SetActiveProfile returns 0; the request JSON
                        // goes with the profile, and PerformAction itself gets an empty string.
                        if (tool.SetActiveProfile(profileName, Param) == 0)
                        {
                            tool.PerformAction((int)action, "", null);
                            // Get dynamic object
                            dynamic result = JsonConvert.DeserializeObject<dynamic>(tool.Result);
                            toolResult = GetResultModel(result);
                            // A saved result is stored in DBTable first, then recorded in history
                            // with the given type.
                            if (saveResult)
                            {
                                toolResult.StoreToolResult(DBTable);
                                toolResult.RecordHistory(historyType);
                            }
                        }
                    }
                    finally
                    {
                        // The sink is always unadvised, then the COM references are released.
                        cp.Unadvise(cookie);
                        if (Marshal.IsComObject(tool))
                        {
                            Marshal.ReleaseComObject(cp); Marshal.ReleaseComObject(cpContainer); Marshal.ReleaseComObject(tool);
                        }
                    }
                }
            }
            finally
            {
                GlobalSDKEvents.FirePendingActionEvent(this.ToolID, action, false);
            }
            return toolResult;
        }
        /// <summary>
        /// Default overload to PerfromgAction method
        /// </summary>
        /// <param name="action"></param>
        /// <param name="Param"></param>
        /// <param name="saveResult"></param>
        /// <returns></returns>
        internal dynamic PerformAction(ActionEnum action, string Param = "", bool saveResult = false, string historyType = "")
        {
            // Uses this model's own ProfileName.
            return PerformAction(this.ProfileName, action, Param, saveResult, historyType);
        }

        #endregion
        #region DB Access
        /// <summary>
        /// Gets the result of the last analysis from the database
        /// </summary>
        /// <param name="action"></param>
        public virtual ToolResultModelBase ReadToolResult(ActionEnum action, string profile)
        {

            // The key joins the enum name and the profile, for example "<ToolEnum
            // name>_<profile>".
            var key = string.Format("{0}_{1}", this.ToolID, profile);

            var rawResult = UserDBController.Instance.SelectValue(this.DBTable, key);

            // Missing or unreadable data yields null through ConvertToToolResult.
            var toolResult = ConvertToToolResult(rawResult);

            return toolResult;
        }
        /// <summary>
        /// Converts the SDK result model to appropriate ResultModelBase object
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        public ToolResultModelBase ConvertToToolResult(String rawData)
        {
            // Any deserialization or mapping failure is logged at low priority and the method
            // returns null.
            try
            {
                dynamic rawResult = JsonConvert.DeserializeObject<dynamic>(rawData);
                // SDKModel picks the result model type from the tool id.
                dynamic toolResult = SDKModel.GetResultModel(this.ToolID, rawResult);
                return (ToolResultModelBase)toolResult;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex,
                    Category.Exception,
                    Priority.Low, true);
            }
            return null;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Raised from the sink callbacks below, always with this object as sender, even when the
        /// id belongs to a sub-tool.
        /// </summary>
        public event ToolActionEventHandler OnActionBegin;
        public event ToolActionEventHandler OnActionEnd;
        public event ToolProgressEventHandler OnActionProgress;
        public event ToolCancelEventHandler OnQueryCancel;
        public event ToolResetCancelEventHandler OnResetCancel;
        public event ToolItemFoundEventHandler OnItemFound;
        public event ToolCurrentPathEventHandler OnPathUpdate;

        public dynamic GetResultModel(dynamic rawResult)
        {
            return SDKModel.GetResultModel(this.ToolID, rawResult);
        }
        /// <summary>
        /// The id may name any model in the shared tree; an unknown id skips the state update but
        /// still raises the event.
        /// </summary>
        public void ActionBegin(int Index, int Level, int ToolID, int Action, string Text)
        {

            ToolModelBase t;
            if (FlatToolList.TryGetValue(ToolID, out t))
            {
                t.IsToolRunning = true;
                // Clears any earlier cancel request so it does not stop the new action.
                t.IsToolCanceling = false;
                t.CurrentProgress = 0;
                t.ProgressText = "";
            }
            OnActionBegin?.Invoke(this, new ActionEventArgs(Index, ToolID, Level, Action, Text));
        }
        public void ActionEnd(int Index, int Level, int ToolID, int Action, string Text, int ErrorCode)
        {
            ToolModelBase t;
            if (FlatToolList.TryGetValue(ToolID, out t))
            {
                // Clearing ActionText removes the last path shown by UpdatePath.
                t.IsToolRunning = false;
                t.ActionText = "";
            }
            OnActionEnd?.Invoke(this, new ActionEventArgs(Index, ToolID, Level, Action, Text));
        }
        public void ActionProgress(int Index, int Level, int ToolID, int Action, int Completed, int Total, string Text, int Reserved)
        {
            ToolModelBase t;
            if (FlatToolList.TryGetValue(ToolID, out t))
            {
                t.CurrentProgress = Completed;
                // Completed is used directly as the percentage and Total is not used here;
                // Completed 40 shows "40%".
                t.ProgressText = $"{Completed}%";
            }
            OnActionProgress?.Invoke(this, new ProgressEventArgs(Index, ToolID, Level, Action, Completed, Total, Text));
        }

        public void CustomData(int Index, int Level, int ToolID, int Action, CustomDataType DataType, string Text)
        {
            // Passes the call to the virtual OnCustomData, which does nothing unless overridden.
            OnCustomData(Index, ToolID, Level, Action, DataType, Text);
        }
        public void ItemFound(int Index, int Level, int ToolID, int Action, int ItemID, string ItemPath, int ErrorCode)
        {
            OnItemFound?.Invoke(this, new ItemEventArgs(Index, ToolID, Level, Action, ItemID, ItemPath, ErrorCode, false));
        }
        public bool QueryCancel(int Index, int Level, int ToolID)
        {

            bool Query = false;
            ToolModelBase t;
            if (FlatToolList.TryGetValue(ToolID, out t))
            {
                // Reports the cancel flag of the model with that id; an unknown id returns false.
                Query = t.IsToolCanceling;
            }
            return Query;
        }
        /// <summary>
        ///  Reset the cancel flag
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="Level"></param>
        /// <param name="ToolID"></param>
        public void ResetCancel(int Index, int Level, int ToolID)
        {
            ToolModelBase t;
            if (FlatToolList.TryGetValue(ToolID, out t))
            {
                // After a cancel, the model is shown as no longer running, with the text
                // "Canceled".
                t.IsToolRunning = false;
                t.ProgressText = "Canceled";
            }
            OnResetCancel?.Invoke(this, new ToolCancelEventArg(Index, Level, ToolID));
        }

        public void UpdatePath(int Index, int Level, int ToolID, string Text)
        {
            ToolModelBase t;
            if (FlatToolList.TryGetValue(ToolID, out t))
            {
                // Shows the path the tool reports for that model.
                t.ActionText = Text;
            }


            OnPathUpdate?.Invoke(this, new PathEventArgs(Index, ToolID, Level, Text));
        }
        /// <summary>
        /// Hook for derived models; the base does nothing with custom data.
        /// </summary>
        internal virtual void OnCustomData(int Index, int ToolID, int Level, int Action, CustomDataType DataType, string Data)
        {
        }

        #endregion
    }
}
