/*
 * Backs an options screen with three parts: boolean preferences, a list of junk file patterns, and
 * a list of registry exclusions, all stored in a database reached through
 * UserDBController.Instance. When an OptionsSelectedEvent arrives with a tool id,
 * OnViewLoadedEvent picks which sections are visible and then reloads the preferences, the
 * exclusions and the patterns. Each preference setter writes its change straight back, except
 * while LoadCurrentSettings holds the m_IsLoading flag. Pattern editing takes two steps: New or
 * Edit records the pending operation in m_junkFileOperation and shows an overlay, and the OK
 * command later acts on that recorded operation. Delete and registry removal run DELETE statements
 * whose values pass through EscapeSqlValue.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDKCommon;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using System;

namespace SystemMechanic.ViewModels
{
    /// <summary>
    /// ViewModel for the options section of the Undo/Options tool
    /// </summary>
    [Export(typeof(OptionsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class OptionsViewModel : NotificationObject
    {
        #region Private members
        /// <summary>
        /// Starts collapsed; only the New, Edit, OK and Cancel command handlers change it.
        /// </summary>
        private Visibility newJunkFilePatternOverlayVisibility = Visibility.Collapsed;
        /// <summary>
        /// True only while LoadCurrentSettings copies stored values into the properties;
        /// SetOptionsSetting checks it so those assignments are not written back to the table they
        /// were just read from.
        /// </summary>
        private bool m_IsLoading;
        /// <summary>
        /// Pending operation for the pattern overlay, set by New or Edit and read by the OK
        /// command; until one of them runs it holds Insert, the enum's first member.
        /// </summary>
        private JunkFilePatternOperations m_junkFileOperation;
        /// <summary>
        /// Index into JunkFilePatterns of the row being edited; Edit ignores values below zero, and
        /// the field starts at 0.
        /// </summary>
        private int junkFileList_SelectedIndex;
        private string filePatternTxt;
        private string descriptionTxt;
        private ObservableCollection<JunkFilePattern> junkFilePatterns;
        private bool junk_File_PatternsButtonEnabled;
        private bool promptBeforeRepair;
        private bool displaySummaryAfterRepair;
        private bool saveUndoInternetSettings;
        private bool saveUndoSecurityVulnerabilities;
        private bool saveUndoRepairProblems;
        private bool hintsAndTips;
        private bool displayDesktopMessages;
        private bool internetFilesDelete;
        private bool internetFilesIncinerate;
        private bool autoExcludeRegistry;
        private bool internetWarningMessage;
        private Visibility securityOptimizerVisibility = Visibility.Collapsed;

        private Visibility pCCleanupVisibility = Visibility.Collapsed;

        private Visibility generalSettingsVisibility = Visibility.Collapsed;
        /// <summary>
        /// Pairs of table id and stored value read from the exclusion table; ReadRegistryExclusions
        /// builds a new list each time instead of editing this one.
        /// </summary>
        private List<KeyValuePair<string, string>> registryExcluded;
        /// <summary>
        /// A default KeyValuePair has a null Key, which RemoveRegistryClick treats as no selection.
        /// </summary>
        private KeyValuePair<string, string> selectedRegistry; 
        #endregion

        #region Constructors
        /// <summary>
        /// C# constructor
        /// </summary>
        /// <param name="eventAggregator">The EventAggregator used to receive the options selection event.</param>
        [ImportingConstructor]
        public OptionsViewModel(IEventAggregator eventAggregator)
        {
            // Created before the subscription, so the collection already exists when the first
            // OptionsSelectedEvent handler fills it.
            JunkFilePatterns = new ObservableCollection<JunkFilePattern>();

            ExitButtonCommand = new DelegateCommand(ExitButtonClick);
            RemoveRegistryCommand = new DelegateCommand(RemoveRegistryClick);
            FilePatterOKbuttonCommand = new DelegateCommand(FilePatterOKbuttonClick);
            FilePatterCancelbuttonCommand = new DelegateCommand(FilePatterCancelbuttonClick);
            New_Junk_File_PatternsButtonCommand = new DelegateCommand(New_Junk_File_PatternsButtonClick);
            Edit_Junk_File_PatternsButtonCommand = new DelegateCommand(Edit_Junk_File_PatternsButtonClick);
            Delete_Junk_File_PatternsButtonCommand = new DelegateCommand(Delete_Junk_File_PatternsButtonClick);
            Default_Junk_File_PatternsButtonCommand = new DelegateCommand(Default_Junk_File_PatternsButtonClick);


            // Each published tool id runs OnViewLoadedEvent, which reloads every section; nothing
            // is read from the database until then.
            eventAggregator.GetEvent<OptionsSelectedEvent>().Subscribe(OnViewLoadedEvent);
        }

        #endregion

        /// <summary>
        /// Loads the previous settings the user had selected
        /// </summary>
        public void LoadCurrentSettings()
        {
            // Raised before the assignments so each setter's SetOptionsSetting call is skipped;
            // without it, loading would write every changed value straight back.
            m_IsLoading = true;
            try
            {
                // Stored values are text such as "True" produced by bool.ToString() in
                // SetOptionsSetting, which Convert.ToBoolean parses back; assigning through the
                // properties lets bindings see the loaded values.
                PromptBeforeRepair = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.PromptBeforeRepair));
                DisplaySummaryAfterRepair = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.DisplaySummaryAfterRepair));
                SaveUndoInternetSettings = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.SaveUndo + ToolEnum.TalneniaBrowserAccelerator));
                SaveUndoSecurityVulnerabilities = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.SaveUndo + ToolEnum.SecurityOptimizer));
                SaveUndoRepairProblems = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.SaveUndo + ToolEnum.TalneniaRepairCenter));
                ShowHintsAndTips = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.ShowHintsAndTips));
                DisplayDesktopMessages = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.DisplayDesktopMessages));
                InternetFilesDelete = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.InternetFilesDelete));
                InternetFilesIncinerate = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.InternetFilesIncinerate));
                AutoExcludeRegistry = Convert.ToBoolean(UserDBController.Instance.SelectValue(ControllerTables.UserDataTable, UserDataTableColumns.AutoExcludeRegistry));
            }
            catch { }
            // An exception anywhere in the try block is swallowed, so the failing property and
            // every one after it in the list keep their previous values; this line sits after the
            // try, so the flag is cleared either way.
            m_IsLoading = false;
        }

        /// <summary>
        /// Sets an options setting. Called when a control's value is changed.
        /// </summary>
        /// <param name="columnName">The name of the column that stores this option</param>
        /// <param name="value">The option value to store</param>
        void SetOptionsSetting(string columnName, bool value)
        {
            // Skipped while loading; setters call this only when their value actually changes, so
            // assigning the same value twice gives one write.
            if (!m_IsLoading)
            {
                // The value goes in as "True" or "False"; the SaveUndo keys are
                // UserDataTableColumns.SaveUndo followed by a ToolEnum member name, the same key
                // LoadCurrentSettings reads back.
                UserDBController.Instance.InsertIfNotFoundRow(ControllerTables.UserDataTable, columnName, value.ToString());
            }
        }

        /// <summary>
        /// Escapes single quotes so a value can be placed inside a quoted SQL literal
        /// </summary>
        static string EscapeSqlValue(string value)
        {
            // Doubles each single quote, so "it's" becomes "it''s", which SQL reads as one quote
            // inside a '...' literal; null passes through and string.Format then inserts it as
            // empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Called when the Options module is loaded
        /// </summary>
        private void OnViewLoadedEvent(int toolId)
        {
            // All three are reset before the switch so a section from the previous tool does not
            // stay visible; an id matching no case leaves only the general settings visible.
            SecurityOptimizerVisibility = Visibility.Collapsed;
            PCCleanupVisibility = Visibility.Collapsed;
            GeneralSettingsVisibility = Visibility.Visible;

            switch ((ToolEnum)toolId)
            {
                // JunkFilePatterns and PCCleanup give the same layout: the PC cleanup section is
                // shown and the general settings are hidden.
                case ToolEnum.JunkFilePatterns:
                          PCCleanupVisibility = Visibility.Visible;
                          GeneralSettingsVisibility = Visibility.Collapsed;
                          break;
    
                case ToolEnum.SecurityOptimizer:
                          SecurityOptimizerVisibility = Visibility.Visible;
                          GeneralSettingsVisibility = Visibility.Collapsed;
                          break;
                case ToolEnum.PCCleanup:
                          PCCleanupVisibility = Visibility.Visible;
                          GeneralSettingsVisibility = Visibility.Collapsed;
                          break;
            }

            // Visibility is set first, then preferences, exclusions and patterns are each read
            // from the database again.
            LoadCurrentSettings();
            
            ReadRegistryExclusions();
            ReadJunkFilelist();           
        }

        void ReadJunkFilelist()
        {
            string whereClause="";
            var rows = UserDBController.Instance.SelectRows(ControllerTables.JunkFilePatternsTable,0,ControllerTables.TableId ,whereClause, true);
            
            // A null result hands off to Default_Junk_File_PatternsButtonClick and returns without
            // touching the list or the button flag here.
            if (rows == null)
            {
                Default_Junk_File_PatternsButtonClick();
                return;
            }

            // Clear and each Add are queued on the UI dispatcher at Background priority instead of
            // running here; because they are queued in that order at one priority, the clear runs
            // before the adds, so old entries are not mixed with the new ones.
            App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)delegate()
            {
                JunkFilePatterns.Clear();
            });

            foreach (System.Data.DataRow r in rows)
            {
                // A new object per row, captured by its own delegate below; Pattern comes from the
                // name column and Description from the value column.
                var p = new JunkFilePattern()
                {
                    Pattern = r[ControllerConstants.Name_Column].ToString(),
                    Description = r[ControllerConstants.Value_Column].ToString(),
                    IsSelected = false
                };

                App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)delegate()
                {
                    JunkFilePatterns.Add(p);
                });                
            }
            // Set as soon as the adds are queued, before the dispatcher has run them, so the flag
            // can be true while the collection is still filling.
            Junk_File_PatternsButtonEnabled = true;
        }


        void ReadRegistryExclusions()
        {
            // Assigned first so that a null result leaves an empty list, with change notification,
            // instead of the previous one.
            RegistryExcluded = new List<KeyValuePair<string, string>>();
            
            string whereClause = "";
            var rows = UserDBController.Instance.SelectRows(ControllerTables.ExclusionTable, 0, ControllerTables.TableId, whereClause, true);
            if (rows == null) { return; }

            // Filled in a local list and assigned once, so bindings get a single notification
            // carrying the full list.
            var re = new List<KeyValuePair<string, string>>();
            foreach (System.Data.DataRow r in rows)
            {
                // Key is the row's table id, which RemoveRegistryClick later uses to target its
                // DELETE; Value is the value column.
                re.Add(new KeyValuePair<string, string>(r[ControllerTables.TableId].ToString(), r[ControllerConstants.Value_Column].ToString()));
            }

            RegistryExcluded = re;
        }

        #region Public Properties
        /// <summary>
        /// Gets the command which calls the ExitButtonClick method
        /// </summary>
        public ICommand ExitButtonCommand { get; set; }

        /// <summary>
        /// Gets the command which calls the RemoveRegistryClick method
        /// </summary>
        public ICommand RemoveRegistryCommand { get; set; }

        /// <summary>
        /// The five pattern commands below drive the overlay flow: New and Edit open it, OK applies
        /// the recorded operation, Cancel closes it, and Delete removes the ticked rows.
        /// </summary>
        public ICommand FilePatterOKbuttonCommand { get; set; }

        public ICommand FilePatterCancelbuttonCommand { get; set; }

        public ICommand New_Junk_File_PatternsButtonCommand { get; set; }

        public ICommand Edit_Junk_File_PatternsButtonCommand { get; set; }

        public ICommand Delete_Junk_File_PatternsButtonCommand { get; set; }

        public ICommand Default_Junk_File_PatternsButtonCommand { get; set; }
        #endregion

        #region Command handlers


        void FilePatterOKbuttonClick()
        {
            // Only Insert and Update are handled; the overlay is hidden after either one.
            switch (m_junkFileOperation)
            {
                case JunkFilePatternOperations.Insert:
                   
                    // The new entry starts unselected and is added to the visible list directly;
                    // inserts do not reload the list from the database.
                    var p = new JunkFilePattern(){ 
                        Pattern = this.FilePatternTxt,
                        Description = this.DescriptionTxt,
                        IsSelected = false
                    };

                    JunkFilePatterns.Add(p);
                    Junk_File_PatternsButtonEnabled = true;
                    // Pattern and description go in as name and value, in the same argument order
                    // SetOptionsSetting uses for its own rows.
                    UserDBController.Instance.InsertIfNotFoundRow(ControllerTables.JunkFilePatternsTable, 
                        this.FilePatternTxt,
                        this.DescriptionTxt);
                break;

                case JunkFilePatternOperations.Update:
                    // The WHERE clause matches the old pattern taken from the selected row, so it
                    // must be built before the reload below; editing "*.tmp" to "*.bak" updates
                    // the row whose name is "*.tmp". All three values go through EscapeSqlValue.
                    string stmt = string.Format("UPDATE {0} SET {1} = '{2}', {3} = '{4}' WHERE {1} = '{5}'",
                        ControllerTables.JunkFilePatternsTable,
                        ControllerConstants.Name_Column, EscapeSqlValue(FilePatternTxt),
                        ControllerConstants.Value_Column, EscapeSqlValue(DescriptionTxt),
                        EscapeSqlValue(JunkFilePatterns[JunkFileList_SelectedIndex].Pattern));
                    UserDBController.Instance.ExecuteStatement(stmt);
                // Count here reflects the list as it was before the reload below.
                if (JunkFilePatterns.Count > 0)
                {
                    Junk_File_PatternsButtonEnabled = true;
                }
                else
                {
                    Junk_File_PatternsButtonEnabled = false;
                }
                // Reloads so the edited row shows the values now stored.
                ReadJunkFilelist();
                
                break;
            }          
            NewJunkFilePatternOverlayVisibility = Visibility.Collapsed;            
        }

        void New_Junk_File_PatternsButtonClick()
        {
            // FilePatternTxt and DescriptionTxt are not cleared, so the overlay opens with
            // whatever they last held.
            m_junkFileOperation = JunkFilePatternOperations.Insert;
               NewJunkFilePatternOverlayVisibility = Visibility.Visible;
        }

        void Edit_Junk_File_PatternsButtonClick()
        {
            // -1 is the usual selected-index value for no selection, and this guard skips it.
            if (JunkFileList_SelectedIndex >= 0)
            {
                m_junkFileOperation = JunkFilePatternOperations.Update;
                // Copies the selected row into the overlay fields; OK still reads the old pattern
                // from the row itself for its WHERE clause.
                FilePatternTxt = JunkFilePatterns[JunkFileList_SelectedIndex].Pattern;
                DescriptionTxt = JunkFilePatterns[JunkFileList_SelectedIndex].Description;
                NewJunkFilePatternOverlayVisibility = Visibility.Visible;
            }
        }

        void Delete_Junk_File_PatternsButtonClick()
        {
            // Walks backwards so RemoveAt does not shift items not yet visited; with three items
            // where 0 and 2 are ticked, idx 2 goes, idx 1 stays, idx 0 goes, leaving the old item
            // 1.
            for (int idx = (JunkFilePatterns.Count - 1); idx >= 0; idx--)
            {                
                if (JunkFilePatterns[idx].IsSelected)
                {
                    // Matches on the pattern name, so every stored row with that name is deleted.
                    string stmt = string.Format("DELETE FROM {0} WHERE {1}='{2}'",
                    ControllerTables.JunkFilePatternsTable, ControllerConstants.Name_Column, EscapeSqlValue(JunkFilePatterns[idx].Pattern));
                    UserDBController.Instance.ExecuteStatement(stmt);
                    // The database row is deleted first, then the list entry at the same index.
                    JunkFilePatterns.RemoveAt(idx);
                }
            }
        }

        void FilePatterCancelbuttonClick()
        {
            // Cancel only hides the overlay; m_junkFileOperation and the text fields keep their
            // values.
            NewJunkFilePatternOverlayVisibility = Visibility.Collapsed;
        }

        void ExitButtonClick()
        {
            AppContext.ShowMainControl();
        }
        #endregion

        /// <summary>
        /// This and the other notifying properties raise PropertyChanged only when the value really
        /// changes.
        /// </summary>
        public Visibility NewJunkFilePatternOverlayVisibility
        {
            get { return newJunkFilePatternOverlayVisibility; }
            set
            {
                if (newJunkFilePatternOverlayVisibility != value)
                {
                    newJunkFilePatternOverlayVisibility = value;
                    this.RaisePropertyChanged(() => NewJunkFilePatternOverlayVisibility);
                }
            }
        }

        public int JunkFileList_SelectedIndex
        {
            get { return junkFileList_SelectedIndex; }
            set
            {
                if (junkFileList_SelectedIndex != value)
                {
                    junkFileList_SelectedIndex = value;
                    this.RaisePropertyChanged(() => JunkFileList_SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Bound to the overlay's input; OK reads it as the new pattern, and Edit fills it from the
        /// selected row.
        /// </summary>
        public string FilePatternTxt
        {
            get { return filePatternTxt; }
            set
            {
                if (filePatternTxt != value)
                {
                    filePatternTxt = value;
                    this.RaisePropertyChanged(() => FilePatternTxt);
                }
            }
        }

        public string DescriptionTxt
        {
            get { return descriptionTxt; }
            set
            {
                if (descriptionTxt != value)
                {
                    descriptionTxt = value;
                    this.RaisePropertyChanged(() => DescriptionTxt);
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises this property's notification, whereas ReadJunkFilelist
        /// and the command handlers change the existing collection instead.
        /// </summary>
        public ObservableCollection<JunkFilePattern> JunkFilePatterns
        {
            get { return junkFilePatterns; }
            set
            {
                if (junkFilePatterns != value)
                {
                    junkFilePatterns = value;
                    this.RaisePropertyChanged(() => JunkFilePatterns);
                }
            }
        }

        /// <summary>
        /// Set true after a load or an insert; only the Update branch of the OK command can set it
        /// false.
        /// </summary>
        public bool Junk_File_PatternsButtonEnabled
        {
            get { return junk_File_PatternsButtonEnabled; }
            set
            {
                if (junk_File_PatternsButtonEnabled != value)
                {
                    junk_File_PatternsButtonEnabled = value;
                    this.RaisePropertyChanged(() => Junk_File_PatternsButtonEnabled);
                }
            }
        }

        /// <summary>
        /// Chosen by the New and Edit handlers and read by the OK handler to pick between adding a
        /// row and updating one.
        /// </summary>
        private enum JunkFilePatternOperations
        {
            Insert,
            Update
        }

        /// <summary>
        /// used for bind the user selected junk file patterns for delete in the UI 
        /// </summary>
        public class JunkFilePattern
        {
            /// <summary>
            /// Plain auto-properties with no change notification; Delete reads IsSelected, and
            /// after an edit the rows are rebuilt by the reload instead of being changed in place.
            /// </summary>
            public string Pattern { get; set; }
            public string Description { get; set; }
            public bool IsSelected { get; set; }            
        }

        /// <summary>
        /// remove the user selected registry from exclusion table in db
        /// </summary>
        void RemoveRegistryClick()
        {
            // A default pair has a null Key, so nothing happens when no exclusion is selected.
            if (!string.IsNullOrEmpty(SelectedRegistry.Key))
            {
                // Matches on the table id column, the same column ReadRegistryExclusions used for
                // each Key.
                string stmt = string.Format("DELETE FROM {0} WHERE {1}='{2}'",
                    ControllerTables.ExclusionTable, ControllerTables.TableId, EscapeSqlValue(SelectedRegistry.Key));
                UserDBController.Instance.ExecuteStatement(stmt);
                // The selection is removed from the current list, then the reload replaces that
                // list with a fresh one read from the table and raises its notification.
                RegistryExcluded.Remove(SelectedRegistry);
                ReadRegistryExclusions();
            }
        }

        /// <summary>
        /// Each preference setter follows the same steps: compare, store, notify, then persist
        /// through SetOptionsSetting under the key that LoadCurrentSettings reads.
        /// </summary>
        public bool PromptBeforeRepair
        {
            get { return promptBeforeRepair; }
            set
            {
                if (promptBeforeRepair != value)
                {
                    promptBeforeRepair = value;
                    this.RaisePropertyChanged(() => PromptBeforeRepair);
                    SetOptionsSetting(UserDataTableColumns.PromptBeforeRepair, PromptBeforeRepair);
                }
            }
        }

        public bool DisplaySummaryAfterRepair
        {
            get { return displaySummaryAfterRepair; }
            set
            {
                if (displaySummaryAfterRepair != value)
                {
                    displaySummaryAfterRepair = value;
                    this.RaisePropertyChanged(() => DisplaySummaryAfterRepair);
                    SetOptionsSetting(UserDataTableColumns.DisplaySummaryAfterRepair, DisplaySummaryAfterRepair);
                }
            }
        }

        public bool SaveUndoInternetSettings
        {
            get { return saveUndoInternetSettings; }
            set
            {
                if (saveUndoInternetSettings != value)
                {
                    saveUndoInternetSettings = value;
                    this.RaisePropertyChanged(() => SaveUndoInternetSettings);
                    // The key is the SaveUndo text followed by the member name of
                    // ToolEnum.TalneniaBrowserAccelerator.
                    SetOptionsSetting(UserDataTableColumns.SaveUndo + ToolEnum.TalneniaBrowserAccelerator, SaveUndoInternetSettings);
                }
            }
        }

        public bool SaveUndoSecurityVulnerabilities
        {
            get { return saveUndoSecurityVulnerabilities; }
            set
            {
                if (saveUndoSecurityVulnerabilities != value)
                {
                    saveUndoSecurityVulnerabilities = value;
                    this.RaisePropertyChanged(() => SaveUndoSecurityVulnerabilities);
                    SetOptionsSetting(UserDataTableColumns.SaveUndo + ToolEnum.SecurityOptimizer, SaveUndoSecurityVulnerabilities);
                }
            }
        }

        public bool SaveUndoRepairProblems
        {
            get { return saveUndoRepairProblems; }
            set
            {
                if (saveUndoRepairProblems != value)
                {
                    saveUndoRepairProblems = value;
                    this.RaisePropertyChanged(() => SaveUndoRepairProblems);
                    SetOptionsSetting(UserDataTableColumns.SaveUndo + ToolEnum.TalneniaRepairCenter, SaveUndoRepairProblems);
                }
            }
        }

        public bool ShowHintsAndTips
        {
            get { return hintsAndTips; }
            set
            {
                if (hintsAndTips != value)
                {
                    hintsAndTips = value;
                    this.RaisePropertyChanged(() => ShowHintsAndTips);
                    SetOptionsSetting(UserDataTableColumns.ShowHintsAndTips, ShowHintsAndTips);
                }
            }
        }

        public bool DisplayDesktopMessages
        {
            get { return displayDesktopMessages; }
            set
            {
                if (displayDesktopMessages != value)
                {
                    displayDesktopMessages = value;
                    this.RaisePropertyChanged(() => DisplayDesktopMessages);
                    SetOptionsSetting(UserDataTableColumns.DisplayDesktopMessages, DisplayDesktopMessages);
                }
            }
        }

        public bool InternetFilesDelete
        {
            get { return internetFilesDelete; }
            set
            {
                if (internetFilesDelete != value)
                {
                    internetFilesDelete = value;
                    this.RaisePropertyChanged(() => InternetFilesDelete);
                    SetOptionsSetting(UserDataTableColumns.InternetFilesDelete, InternetFilesDelete);
                }
            }
        }

        public bool InternetFilesIncinerate
        {
            get { return internetFilesIncinerate; }
            set
            {
                if (internetFilesIncinerate != value)
                {
                    internetFilesIncinerate = value;
                    this.RaisePropertyChanged(() => InternetFilesIncinerate);
                    SetOptionsSetting(UserDataTableColumns.InternetFilesIncinerate, InternetFilesIncinerate);
                }
            }
        }

        public bool AutoExcludeRegistry
        {
            get { return autoExcludeRegistry; }
            set
            {
                if (autoExcludeRegistry != value)
                {
                    autoExcludeRegistry = value;
                    this.RaisePropertyChanged(() => AutoExcludeRegistry);
                    SetOptionsSetting(UserDataTableColumns.AutoExcludeRegistry, AutoExcludeRegistry);
                }
            }
        }

        /// <summary>
        /// Only notifies; it is not among the values LoadCurrentSettings reads or that
        /// SetOptionsSetting writes.
        /// </summary>
        public bool InternetWarningMessage
        {
            get { return internetWarningMessage; }
            set
            {
                if (internetWarningMessage != value)
                {
                    internetWarningMessage = value;
                    this.RaisePropertyChanged(() => InternetWarningMessage);
                }
            }
        }

        /// <summary>
        /// This Visibility is used for binding the UI
        /// </summary>
        public Visibility SecurityOptimizerVisibility
        {
            get { return securityOptimizerVisibility; }
            set
            {
                if (securityOptimizerVisibility != value)
                {
                    securityOptimizerVisibility = value;
                    this.RaisePropertyChanged(() => SecurityOptimizerVisibility);
                }
            }
        }

        /// <summary>
        /// Used for binding the UI
        /// </summary>
        public Visibility PCCleanupVisibility
        {
            get { return pCCleanupVisibility; }
            set
            {
                if (pCCleanupVisibility != value)
                {
                    pCCleanupVisibility = value;
                    this.RaisePropertyChanged(() => PCCleanupVisibility);
                }
            }
        }

        /// <summary>
        /// Made visible by OnViewLoadedEvent and hidden again when a tool-specific section is
        /// shown.
        /// </summary>
        public Visibility GeneralSettingsVisibility
        {
            get { return generalSettingsVisibility; }
            set
            {
                if (generalSettingsVisibility != value)
                {
                    generalSettingsVisibility = value;
                    this.RaisePropertyChanged(() => GeneralSettingsVisibility);
                }
            }
        }

        /// <summary>
        ///  used for bind the excluded registry from registry optimizer registry cleaner, toolbarx minimizer
        /// </summary>
        public List<KeyValuePair<string, string>> RegistryExcluded
        {
            get { return registryExcluded; }
            // Raises the notification on every assignment, even of the same list, unlike the
            // change-checked properties.
            set { registryExcluded = value;
            this.RaisePropertyChanged(() => RegistryExcluded);
            }
        }

        public KeyValuePair<string, string> SelectedRegistry
        {
            get { return selectedRegistry; }
            set
            {
                // Raises the notification on every assignment, including one that reassigns the
                // same pair.
                selectedRegistry = value;
                this.RaisePropertyChanged(() => SelectedRegistry);
            }
        }
    }
}
