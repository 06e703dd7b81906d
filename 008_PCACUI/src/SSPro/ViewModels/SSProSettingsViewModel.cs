/*
 * View model for a settings page: it loads stored options into bindable properties and writes user
 * edits back to storage. MEF exports it as one shared instance. The constructor wires the
 * commands, subscribes to the installed event and queues the drive list onto the UI thread.
 * InitializeCommand then runs LoadCurrentSettings, which creates an ActiveProtection object and
 * fills the settings while m_IsLoading is true. Scan options read and write straight through that
 * object, while checkbox and combo settings live in fields and are saved to the user settings
 * table by their setters once loading has ended. Exclusion commands edit the observable lists and
 * then hand a fresh copy of each list back to ActiveProtection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using SMCommon;

namespace SM.SystemShield.ViewModels
{
    /// <summary>
    /// The Shared creation policy makes the container give the same instance to every importer, so
    /// these fields survive between view loads and InitializeCommand reloads them.
    /// </summary>
    [Export(typeof (SSProSettingsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SSProSettingsViewModel : NotificationObject
    {
        /// <summary>
        /// Typed as the interface but filled from the concrete WindowsDialogs the constructor
        /// imports; it supplies the file and folder pickers used by the add commands.
        /// </summary>
        private readonly IWindowsDialogs m_WindowsDialogs;
        private readonly IEventAggregator m_EventAggregator;

        /// <summary>
        /// Created anew on each load, with the previous instance disposed first. It is null until
        /// InitializeCommand has run with the entitlement present; while it is null, the
        /// scan-option getters return their fallback values and most setters skip the write.
        /// </summary>
        private ActiveProtection activeProt;

        /// <summary>
        /// True only while LoadCurrentSettings runs. It makes setters that save to the database or
        /// call system utilities skip that work while values are coming from storage, and it
        /// bypasses the real-time protection conflict check.
        /// </summary>
        private bool m_IsLoading;
        private ObservableCollection<SSDriveItem> diskItems;
        private List<KeyValuePair<string, string>> extensions;
        private List<KeyValuePair<string, string>> extExclusions;
        private ObservableCollection<SSDriveExclusion> sSDriveExclusions;
        private bool sSUseArtificialIntelligenceIsChecked;
        private bool sSDisplayMessageInfectionFoundIsChecked;
        private bool sSStartSSAtStartupIsChecked;
        private bool sSShowStatusIconInTrayIsChecked;
        private bool ssShowProgrsssDuringAVUpdatesIsChecked;
        private bool ssAutoDownloadDefs;
        /// <summary>
        /// The action combo indexes start at 0, 1, 2 and 3 until LoadCurrentSettings replaces them
        /// with stored values.
        /// </summary>
        private int sSFirstActionComboBoxIdx;
        private int sSSecondActionComboBoxIdx = 1;
        private int sSThirdActionComboBoxIdx = 2;
        private int ssFourthActionComboBoxIdx = 3;
        private int sSCheckForUpdatesIdx;
        private ObservableCollection<string> fileExtensions;
        private ObservableCollection<string> ssFilesExcluded;
        private ObservableCollection<string> ssFoldersExcluded;
        private string selectedFile;
        private string selectedFolder;
        private int extensionExclusion_SelectedIndex;
        private string filePatternTxt;
        private bool isAddFileExtension;
        /// <summary>
        /// Despite their names, these hold the positive prompt-again state; the properties invert
        /// it on the way to and from the database.
        /// </summary>
        private bool restoreDontPromptAgainChecked;
        private bool deleteDontPromptAgainChecked;

        private bool isSystemShieldInstalled;

        private bool isProductNotExpired;


        public ICommand InitializeCommand { get; set; }
        public ICommand Add_FileEx_ExclusionButtonCommand { get; set; }
        public ICommand Edit_FileEx_ExclusionButtonCommand { get; set; }
        public ICommand Delete_FileEx_ExclusionButtonCommand { get; set; }
        public ICommand Default_FileEx_ExclusionButtonCommand { get; set; }
        public ICommand Add_Files_ExclusionButtonCommand { get; set; }
        public ICommand Delete_Files_ExclusionButtonCommand { get; set; }
        public ICommand Add_Folders_ExclusionButtonCommand { get; set; }
        public ICommand Delete_Folders_ExclusionButtonCommand { get; set; }
        public ICommand AddExtensionCommand { get; set; }
        public ICommand CancelExtensionCommand { get; set; }

        [ImportingConstructor]
        public SSProSettingsViewModel(IEventAggregator eventAggregator, WindowsDialogs windowsDialogs)
        {
            m_EventAggregator = eventAggregator;
            m_WindowsDialogs = windowsDialogs;

            // Any publish of SystemShieldInstalledEvent calls SSInstalledEvent, which only reacts
            // to an id of 0.
            m_EventAggregator.GetEvent<SystemShieldInstalledEvent>().Subscribe(SSInstalledEvent);

            // These two collections are created here, unlike the exclusion string lists, which
            // exist only after LoadCurrentSettings succeeds.
            SSDriveExclusions = new ObservableCollection<SSDriveExclusion>();
            DiskItems = new ObservableCollection<SSDriveItem>();

            InitializeCommand = new DelegateCommand(OnViewLoadedEvent);

            Add_Files_ExclusionButtonCommand = new DelegateCommand(Add_Files_ExclusionButtonCommandClicked);
            Delete_Files_ExclusionButtonCommand = new DelegateCommand(Delete_Files_ExclusionButtonCommandClicked);

            Add_Folders_ExclusionButtonCommand = new DelegateCommand(Add_Folders_ExclusionButtonCommandClicked);
            Delete_Folders_ExclusionButtonCommand = new DelegateCommand(Delete_Folders_ExclusionButtonCommandClicked);

            Add_FileEx_ExclusionButtonCommand = new DelegateCommand(Add_FileEx_ExclusionButtonClicked);
            Delete_FileEx_ExclusionButtonCommand = new DelegateCommand(Delete_FileEx_ExclusionButtonClicked);

            AddExtensionCommand = new DelegateCommand(AddExtensionClicked);
            CancelExtensionCommand = new DelegateCommand(CancelExtensionClicked);
            // Drives are enumerated during construction; the UI collection is filled later through
            // the dispatcher.
            PopulateDrivesData();
        }

        /// <summary>
        /// Leaves extension entry mode without touching FileExtensions or ActiveProtection.
        /// </summary>
        private void CancelExtensionClicked()
        {
            IsAddFileExtension = false;
        }

        /// <summary>
        /// Opens extension entry mode with an empty pattern; the extension is only stored when
        /// AddExtensionCommand runs.
        /// </summary>
        private void Add_FileEx_ExclusionButtonClicked()
        {
            IsAddFileExtension = true;
            FilePatternTxt = string.Empty;
        }

        private void Delete_FileEx_ExclusionButtonClicked()
        {
            try
            {
                // A list selection reports -1 when nothing is chosen, so this guard keeps RemoveAt
                // from running without a selection; an index past the end still throws and is
                // logged by the catch.
                if (ExtensionExclusion_SelectedIndex >= 0)
                {
                    FileExtensions.RemoveAt(ExtensionExclusion_SelectedIndex);
                    // ActiveProtection receives a new List copy rather than the observable
                    // collection, so later UI edits reach it only through another assignment like
                    // this one.
                    activeProt.ExcludedExt = new List<string>(FileExtensions);
                }
            }
            catch (Exception Ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), Ex, Category.Exception, Priority.High);
            }
        }

        private void AddExtensionClicked()
        {
            // The pattern is appended as typed, with no duplicate or empty check. The copy is then
            // pushed to ActiveProtection and entry mode closes.
            FileExtensions.Add(FilePatternTxt);
            activeProt.ExcludedExt = new List<string>(FileExtensions);
            IsAddFileExtension = false;
        }

        private void Add_Files_ExclusionButtonCommandClicked()
        {
            // A null or empty path, as returned when the dialog gives no file, is ignored.
            // Duplicates are detected with case-sensitive ordinal string comparison before the
            // path is added and the list is copied to ActiveProtection.
            var filePath = m_WindowsDialogs.OpenFile(m_EventAggregator);
            if (!string.IsNullOrEmpty(filePath))
            {
                if (!SSFilesExcluded.Contains(filePath))
                {
                    SSFilesExcluded.Add(filePath);
                    activeProt.ExcludedFile = new List<string>(SSFilesExcluded);
                }
            }
        }

        private void Delete_Files_ExclusionButtonCommandClicked()
        {
            // Nothing happens without a selection. Remove deletes the first matching entry, and
            // the shortened list is copied to ActiveProtection.
            if (string.IsNullOrEmpty(SelectedFile))
                return;

            SSFilesExcluded.Remove(SelectedFile);
            activeProt.ExcludedFile = new List<string>(SSFilesExcluded);
        }

        private void Add_Folders_ExclusionButtonCommandClicked()
        {
            // Same flow as adding a file: an empty result or an already listed folder is skipped,
            // otherwise the folder is added and the list is copied to ActiveProtection.
            var folderPath = m_WindowsDialogs.OpenFolderDialog(m_EventAggregator);
            if (!string.IsNullOrEmpty(folderPath))
            {
                if (!SSFoldersExcluded.Contains(folderPath))
                {
                    SSFoldersExcluded.Add(folderPath);
                    activeProt.ExcludedFolder = new List<string>(SSFoldersExcluded);
                }
            }
        }

        /// <summary>
        /// Mirrors file removal for folders, using SelectedFolder.
        /// </summary>
        private void Delete_Folders_ExclusionButtonCommandClicked()
        {
            if (string.IsNullOrEmpty(SelectedFolder))
                return;

            SSFoldersExcluded.Remove(SelectedFolder);
            activeProt.ExcludedFolder = new List<string>(SSFoldersExcluded);
        }

        /// <summary>
        /// Builds one SSDriveItem per ready drive and queues the clear and each add onto the UI
        /// dispatcher at Background priority. Operations queued at the same priority run in order,
        /// so the Clear runs before the adds. Drives that are not ready are skipped entirely and
        /// never appear in DiskItems.
        /// </summary>
        private void PopulateDrivesData()
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    (Action) (() => { DiskItems.Clear(); }));
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                // Read once before the loop. When it is empty, each ready drive is marked as used.
                // Example: with C:\ and D:\ ready, the IsUsed setter first stores C:\; and then,
                // re-reading the table, stores C:\;D:\; while this local value stays empty.
                var selectedDrives =
                    UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSSelectedDrivesList);
                foreach (DriveInfo d in allDrives)
                {
                    // di is declared inside the loop, so each queued lambda captures its own item.
                    var di = new SSDriveItem();
                    di.Drive = d.Name;
                    if (d.IsReady)
                    {
                        // TotalSize and VolumeLabel are read only inside the IsReady branch,
                        // because DriveInfo throws for drives that are not ready.
                        di.Capacity = Utils.FormatBytes(d.TotalSize);
                        di.VolumeName = d.VolumeLabel;
                        if (string.IsNullOrEmpty(selectedDrives))
                        {
                            di.IsUsed = true;
                        }
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            (Action) (() => { DiskItems.Add(di); }));
                    }
                }
            }
            catch (Exception Ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), Ex, Category.Exception, Priority.High);
            }
        }


        /// <summary>
        /// Runs through InitializeCommand. Without the entitlement it returns before loading, so
        /// activeProt and the exclusion lists stay as they were.
        /// </summary>
        private void OnViewLoadedEvent()
        {
            if (!EntitlementController.IsSystemShield)
                return;

            // The flag is cleared after the try block whether or not loading failed, so later user
            // edits are saved again.
            m_IsLoading = true;
            try
            {
                LoadCurrentSettings();
            }
            catch (Exception Ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), Ex, Category.Exception, Priority.High);
            }
            m_IsLoading = false;

            // Refreshes IsSystemShieldInstalled through the same path the installed event uses.
            SSInstalledEvent(0);
        }

        /// <summary>
        /// Ids other than 0 are ignored.
        /// </summary>
        private void SSInstalledEvent(int id)
        {
            if (id == 0)
                IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
        }

        /// <summary>
        /// Order matters here: activeProt must exist before the properties that read through it are
        /// assigned. The caller's m_IsLoading flag keeps the database-backed setters from writing
        /// back what they just read. An exception stops loading at that point and is logged,
        /// leaving the remaining settings at their previous values.
        /// </summary>
        private void LoadCurrentSettings()
        {
            try
            {
                activeProt?.Dispose();
                activeProt = new ActiveProtection();
                // OnSettingsChange is passed as the change callback; the first argument is null.
                activeProt.Init(null, OnSettingsChange);

                // True only when the service has not expired and the product is not the free
                // edition.
                IsProductNotExpired = !EntitlementController.IsServiceExpired && !EntitlementController.IsFreeProduct;

                SSUseArtificialIntelligenceIsChecked =
                    UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSUseArtificialIntelligenceIsChecked);
                SSDisplayMessageInfectionFoundIsChecked =
                    UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSDisplayMessageInfectionFoundIsChecked);
                SSStartSSAtStartupIsChecked =
                    UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSStartSSAtStartupIsChecked);
                SSShowStatusIconInTrayIsChecked =
                    UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSShowStatusIconInTrayIsChecked);
                SSShowProgrsssDuringAVUpdatesIsChecked =
                    UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSShowProgrsssDuringAVUpdatesIsChecked);
                SSAutoDownloadDefs =
                    UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSAutoDownloadDefs);
                // The stored text is parsed with Convert.ToInt16 and widened to int. Text that is
                // not numeric or lies outside the Int16 range throws and ends loading.
                SSFirstActionComboBoxIdx =
                    Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSFirstActionComboBoxIdx));
                SSSecondActionComboBoxIdx =
                    Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSSecondActionComboBoxIdx));
                SSThirdActionComboBoxIdx =
                    Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSThirdActionComboBoxIdx));
                SSFourthActionComboBoxIdx =
                    Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSFourthActionComboBoxIdx));
                SSCheckForUpdatesIdx =
                    Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSCheckForUpdatesIdx));

                // The table stores the negative don't-prompt flag, so it is inverted here; a
                // stored True shows as an unchecked prompt-again box.
                RestorePromptAgainChecked =
                    !UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.RestoreDontPromptAgainChecked);
                DeletePromptAgainChecked =
                    !UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.DeleteDontPromptAgainChecked);

                // These assignments read from activeProt and write the same values back through
                // the setters, mainly to raise change notifications. The real-time protection
                // setter skips its conflict check here because m_IsLoading is true.
                SSEnableRealTimeProtectionIsChecked = activeProt.RTPEnabled;
                SSScanAllFilesIsChecked = activeProt.ScanAll;
                // Setting the dangerous-only option to the negation of ScanAll makes its setter
                // write ScanAll = !!ScanAll, which is the same value.
                SSScanOnlyDangerousFilesIsChecked = !SSScanAllFilesIsChecked;
                SSDetectMacroVariantsIsChecked = activeProt.DetectMacro;
                SSIgnoreRemoteTemplatesIsChecked = activeProt.IgnoreRemoteTemplate;
                SSScanPackedExecutablesIsChecked = activeProt.ScanPacked;

                // Null lists from ActiveProtection become empty collections, so after a successful
                // load the bindings always get non-null collections.
                SSFoldersExcluded = new ObservableCollection<string>(activeProt.ExcludedFolder ?? new List<string>());
                SSFilesExcluded = new ObservableCollection<string>(activeProt.ExcludedFile ?? new List<string>());
                FileExtensions = new ObservableCollection<string>(activeProt.ExcludedExt ?? new List<string>());
            }
            catch (Exception Ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), Ex, Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Callback given to ActiveProtection.Init. It raises change notifications for the scan
        /// options so bindings re-read them; all but the artificial intelligence option read
        /// through activeProt.
        /// </summary>
        private void OnSettingsChange()
        {
            RaisePropertyChanged(() => SSEnableRealTimeProtectionIsChecked);
            RaisePropertyChanged(() => SSScanAllFilesIsChecked);
            RaisePropertyChanged(() => SSScanOnlyDangerousFilesIsChecked);
            RaisePropertyChanged(() => SSDetectMacroVariantsIsChecked);
            RaisePropertyChanged(() => SSUseArtificialIntelligenceIsChecked);
            RaisePropertyChanged(() => SSIgnoreRemoteTemplatesIsChecked);
            RaisePropertyChanged(() => SSScanPackedExecutablesIsChecked);
        }

        /// <summary>
        /// Only a different reference raises a notification; the drive scan changes the contents
        /// through Clear and Add instead of replacing the collection.
        /// </summary>
        public ObservableCollection<SSDriveItem> DiskItems
        {
            get { return diskItems; }
            set
            {
                if (diskItems != value)
                {
                    diskItems = value;
                    RaisePropertyChanged(() => DiskItems);
                }
            }
        }

        /// <summary>
        /// Extensions and ExtExclusions raise a notification on every set, even when the same list
        /// is assigned again.
        /// </summary>
        public List<KeyValuePair<string, string>> Extensions
        {
            get { return extensions; }
            set
            {
                extensions = value;
                RaisePropertyChanged(() => Extensions);
            }
        }

        public List<KeyValuePair<string, string>> ExtExclusions
        {
            get { return extExclusions; }
            set
            {
                extExclusions = value;
                RaisePropertyChanged(() => ExtExclusions);
            }
        }

        public ObservableCollection<SSDriveExclusion> SSDriveExclusions
        {
            get { return sSDriveExclusions; }
            set
            {
                if (sSDriveExclusions != value)
                {
                    sSDriveExclusions = value;
                    RaisePropertyChanged(() => SSDriveExclusions);
                }
            }
        }

        /// <summary>
        /// Reads straight from activeProt and returns false before load. Turning it on outside
        /// loading while SystemShieldUtil reports third-party real-time protection publishes
        /// SystemShieldAVConflictEvent instead of applying the change. No notification is raised in
        /// that case, so the getter keeps returning the old value.
        /// </summary>
        public bool SSEnableRealTimeProtectionIsChecked
        {
            get { return activeProt?.RTPEnabled ?? false; }
            set
            {
                if (value && !m_IsLoading && SystemShieldUtil.IsThirdPartRTPEnabled())
                {
                    m_EventAggregator.GetEvent<SystemShieldAVConflictEvent>().Publish(0);
                }
                else if (activeProt != null)
                {
                    activeProt.RTPEnabled = value;
                    RaisePropertyChanged(() => SSEnableRealTimeProtectionIsChecked);
                }
            }
        }

        /// <summary>
        /// Inverse view of ScanAll: setting true writes ScanAll false. Before load the getter
        /// yields true, because a missing activeProt reads as ScanAll false. This setter raises its
        /// notification even when activeProt is null.
        /// </summary>
        public bool SSScanOnlyDangerousFilesIsChecked
        {
            get { return !(activeProt?.ScanAll ?? false); }
            set
            {
                if (activeProt != null)
                {
                    activeProt.ScanAll = !value;
                }
                RaisePropertyChanged(() => SSScanOnlyDangerousFilesIsChecked);
            }
        }


        /// <summary>
        /// Shares the ScanAll flag with the dangerous-only property; only its own notification is
        /// raised here.
        /// </summary>
        public bool SSScanAllFilesIsChecked
        {
            get { return activeProt?.ScanAll ?? false; }
            set
            {
                if (activeProt != null)
                {
                    activeProt.ScanAll = value;
                    RaisePropertyChanged(() => SSScanAllFilesIsChecked);
                }
            }
        }

        /// <summary>
        /// Field-backed and saved once loading is over as the bool's text, True or False.
        /// </summary>
        public bool SSUseArtificialIntelligenceIsChecked
        {
            get { return sSUseArtificialIntelligenceIsChecked; }
            set
            {
                sSUseArtificialIntelligenceIsChecked = value;
                RaisePropertyChanged(() => SSUseArtificialIntelligenceIsChecked);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSUseArtificialIntelligenceIsChecked, value.ToString());
                }
            }
        }

        /// <summary>
        /// Like the other pass-through options, a set is dropped without a notification while
        /// activeProt is null.
        /// </summary>
        public bool SSDetectMacroVariantsIsChecked
        {
            get { return activeProt?.DetectMacro ?? false; }
            set
            {
                if (activeProt != null)
                {
                    activeProt.DetectMacro = value;
                    RaisePropertyChanged(() => SSDetectMacroVariantsIsChecked);
                }
            }
        }

        public bool SSIgnoreRemoteTemplatesIsChecked
        {
            get { return activeProt?.IgnoreRemoteTemplate ?? false; }
            set
            {
                if (activeProt != null)
                {
                    activeProt.IgnoreRemoteTemplate = value;
                    RaisePropertyChanged(() => SSIgnoreRemoteTemplatesIsChecked);
                }
            }
        }

        public bool SSScanPackedExecutablesIsChecked
        {
            get { return activeProt?.ScanPacked ?? false; }
            set
            {
                if (activeProt != null)
                {
                    activeProt.ScanPacked = value;
                    RaisePropertyChanged(() => SSScanPackedExecutablesIsChecked);
                }
            }
        }

        public bool SSDisplayMessageInfectionFoundIsChecked
        {
            get { return sSDisplayMessageInfectionFoundIsChecked; }
            set
            {
                sSDisplayMessageInfectionFoundIsChecked = value;
                RaisePropertyChanged(() => SSDisplayMessageInfectionFoundIsChecked);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSDisplayMessageInfectionFoundIsChecked, value.ToString());
                }
            }
        }

        public bool SSStartSSAtStartupIsChecked
        {
            get { return sSStartSSAtStartupIsChecked; }
            set
            {
                sSStartSSAtStartupIsChecked = value;
                RaisePropertyChanged(() => SSStartSSAtStartupIsChecked);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSStartSSAtStartupIsChecked, value.ToString());
                }
            }
        }

        public bool SSShowStatusIconInTrayIsChecked
        {
            get { return sSShowStatusIconInTrayIsChecked; }
            set
            {
                sSShowStatusIconInTrayIsChecked = value;
                RaisePropertyChanged(() => SSShowStatusIconInTrayIsChecked);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSShowStatusIconInTrayIsChecked, value.ToString());
                }
            }
        }
        public bool SSShowProgrsssDuringAVUpdatesIsChecked
        {
            get { return ssShowProgrsssDuringAVUpdatesIsChecked; }
            set
            {
                ssShowProgrsssDuringAVUpdatesIsChecked = value;
                RaisePropertyChanged(() => SSShowProgrsssDuringAVUpdatesIsChecked);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSShowProgrsssDuringAVUpdatesIsChecked, value.ToString());
                }
            }
        }

        /// <summary>
        /// Besides saving the value, a user change also calls
        /// SystemShieldUtil.EnableDisableDefsUpdate with the new value; loading never triggers that
        /// call.
        /// </summary>
        public bool SSAutoDownloadDefs
        {
            get { return ssAutoDownloadDefs; }
            set
            {
                ssAutoDownloadDefs = value;
                RaisePropertyChanged(() => SSAutoDownloadDefs);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSAutoDownloadDefs, value.ToString());
                    SystemShieldUtil.EnableDisableDefsUpdate(value);
                }
            }
        }

        /// <summary>
        /// Each of the four action indexes saves the combo position as text, which
        /// LoadCurrentSettings parses back with Convert.ToInt16.
        /// </summary>
        public int SSFirstActionComboBoxIdx
        {
            get { return sSFirstActionComboBoxIdx; }
            set
            {
                sSFirstActionComboBoxIdx = value;
                RaisePropertyChanged(() => SSFirstActionComboBoxIdx);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSFirstActionComboBoxIdx, value.ToString());
                }
            }
        }

        public int SSSecondActionComboBoxIdx
        {
            get { return sSSecondActionComboBoxIdx; }
            set
            {
                sSSecondActionComboBoxIdx = value;
                RaisePropertyChanged(() => SSSecondActionComboBoxIdx);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSSecondActionComboBoxIdx, value.ToString());
                }
            }
        }

        public int SSThirdActionComboBoxIdx
        {
            get { return sSThirdActionComboBoxIdx; }
            set
            {
                sSThirdActionComboBoxIdx = value;
                RaisePropertyChanged(() => SSThirdActionComboBoxIdx);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSThirdActionComboBoxIdx, value.ToString());
                }
            }
        }

        public int SSFourthActionComboBoxIdx
        {
            get { return ssFourthActionComboBoxIdx; }
            set
            {
                ssFourthActionComboBoxIdx = value;
                RaisePropertyChanged(() => SSFourthActionComboBoxIdx);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSFourthActionComboBoxIdx, value.ToString());
                }
            }
        }

        public int SSCheckForUpdatesIdx
        {
            get { return sSCheckForUpdatesIdx; }
            set
            {
                sSCheckForUpdatesIdx = value;
                RaisePropertyChanged(() => SSCheckForUpdatesIdx);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSCheckForUpdatesIdx, value.ToString());
                    // The zero-based combo index is passed one higher to the scheduled-task
                    // update, so index 0 passes 1 and index 2 passes 3, with 0 as the last
                    // argument; this happens only on user changes.
                    TaskScheduleUtils.UpdateScheduledTask(TaskSchedulerConstants.AVDefsDownloadScheduledTaskName,
                        sSCheckForUpdatesIdx + 1,
                        0);
                }
            }
        }

        /// <summary>
        /// Replaced wholesale by LoadCurrentSettings, while the add and delete commands edit the
        /// current instance in place.
        /// </summary>
        public ObservableCollection<string> FileExtensions
        {
            get { return fileExtensions; }
            set
            {
                fileExtensions = value;
                RaisePropertyChanged(() => FileExtensions);
            }
        }

        public ObservableCollection<string> SSFilesExcluded
        {
            get { return ssFilesExcluded; }
            set
            {
                ssFilesExcluded = value;
                RaisePropertyChanged(() => SSFilesExcluded);
            }
        }

        public ObservableCollection<string> SSFoldersExcluded
        {
            get { return ssFoldersExcluded; }
            set
            {
                ssFoldersExcluded = value;
                RaisePropertyChanged(() => SSFoldersExcluded);
            }
        }

        public string SelectedFile
        {
            get { return selectedFile; }
            set
            {
                selectedFile = value;
                RaisePropertyChanged(() => SelectedFile);
            }
        }

        public string SelectedFolder
        {
            get { return selectedFolder; }
            set
            {
                selectedFolder = value;
                RaisePropertyChanged(() => SelectedFolder);
            }
        }

        /// <summary>
        /// Bound to the extension list's selection and read by the delete command, which ignores
        /// negative values.
        /// </summary>
        public int ExtensionExclusion_SelectedIndex
        {
            get { return extensionExclusion_SelectedIndex; }
            set
            {
                extensionExclusion_SelectedIndex = value;
                RaisePropertyChanged(() => ExtensionExclusion_SelectedIndex);
            }
        }

        /// <summary>
        /// Only a changed value raises a notification; the add command resets it to empty.
        /// </summary>
        public string FilePatternTxt
        {
            get { return filePatternTxt; }
            set
            {
                if (filePatternTxt != value)
                {
                    filePatternTxt = value;
                    RaisePropertyChanged(() => FilePatternTxt);
                }
            }
        }

        /// <summary>
        /// Toggles extension entry mode: the add button sets it to true, and adding or cancelling
        /// sets it back to false.
        /// </summary>
        public bool IsAddFileExtension
        {
            get { return isAddFileExtension; }
            set
            {
                isAddFileExtension = value;
                RaisePropertyChanged(() => IsAddFileExtension);
            }
        }

        /// <summary>
        /// The getter and setter expose the positive prompt-again state, while the database gets
        /// its inverse: checking the box stores False under RestoreDontPromptAgainChecked.
        /// </summary>
        public bool RestorePromptAgainChecked
        {
            get { return restoreDontPromptAgainChecked; }
            set
            {
                restoreDontPromptAgainChecked = value;
                RaisePropertyChanged(() => RestorePromptAgainChecked);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.RestoreDontPromptAgainChecked, (!value).ToString());
                }
            }
        }

        /// <summary>
        /// Same inversion as RestorePromptAgainChecked, applied to the delete prompt.
        /// </summary>
        public bool DeletePromptAgainChecked
        {
            get { return deleteDontPromptAgainChecked; }
            set
            {
                deleteDontPromptAgainChecked = value;
                RaisePropertyChanged(() => DeletePromptAgainChecked);
                if (!m_IsLoading)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.DeleteDontPromptAgainChecked, (!value).ToString());
                }
            }
        }

        /// <summary>
        /// Set from SystemShieldUtil.IsAVInstalled on load and whenever an installed event with id
        /// 0 arrives.
        /// </summary>
        public bool IsSystemShieldInstalled
        {
            get { return isSystemShieldInstalled; }
            set
            {
                isSystemShieldInstalled = value;
                RaisePropertyChanged(() => IsSystemShieldInstalled);
            }
        }

        /// <summary>
        /// Computed in LoadCurrentSettings; it keeps its previous value when the entitlement check
        /// skips loading.
        /// </summary>
        public bool IsProductNotExpired
        {
            get { return isProductNotExpired; }
            set
            {
                isProductNotExpired = value;
                RaisePropertyChanged(() => IsProductNotExpired);
            }
        }


        /// <summary>
        /// Row in the drive list whose IsUsed state lives only in the stored SSSelectedDrivesList
        /// string. The other properties are plain values set once before the item is queued to
        /// DiskItems.
        /// </summary>
        public class SSDriveItem : BindableBase
        {
            public string VolumeName { get; set; }

            public bool IsUsed
            {
                get
                {
                    // A drive counts as used when its name appears anywhere in the
                    // semicolon-joined string, found by substring search; the table is queried on
                    // every read.
                    return UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                                UserDataTableColumns.SSSelectedDrivesList).IndexOf(Drive) >= 0;
                }
                set
                {
                    // Re-reads the stored string so that writes from other items are kept.
                    // Checking appends the drive followed by a semicolon, so C:\; plus D:\ gives
                    // C:\;D:\;. Unchecking removes each occurrence of the drive text with
                    // String.Replace.
                    var dbSelectedDrives = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSSelectedDrivesList);
                    string drive = Drive;
                    if (value)
                    {
                        dbSelectedDrives = dbSelectedDrives + drive + ";";
                    }
                    else
                    {
                        dbSelectedDrives = dbSelectedDrives.Replace(drive, "");
                    }

                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.SSSelectedDrivesList, dbSelectedDrives);

                    // Uses OnPropertyChanged from BindableBase rather than RaisePropertyChanged,
                    // because this nested class derives from a different base.
                    OnPropertyChanged(() => IsUsed);
                }
            }

            public string Capacity { get; set; }
            public string Drive { get; set; }
        }

        /// <summary>
        /// Plain data holder with no change notification; SSDriveExclusions starts as an empty
        /// collection in the constructor.
        /// </summary>
        public class SSDriveExclusion
        {
            public string Name { get; set; }
            public string Capacity { get; set; }
            public bool Device { get; set; }
        }
    }
}
