/*
 * Drives the application shell. It builds the window and menu commands, publishes the overview
 * selection, and reacts to entitlement, repair, menu-lock and pending-action events by updating
 * bindable enable flags. It builds a language menu from the application folder's subfolders that
 * hold a resources assembly, and it keeps the chosen language in the user settings store. Changing
 * language takes two steps: LanguageSelectionClick records the choice and raises the prompt.
 * LanguageChangeClick then applies and saves the choice, schedules a relaunch and exits the
 * process. DontLanguageChangeClick discards the choice and puts the checkmarks back. The
 * constructor must run SetLangMenu before SetUserSettings, because SetLanguage walks MenuItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.IO;

using talnenia.Controller;

using talnenia.Common;
using talnenia.Infrastructure;
using System.Windows.Controls;
using System.Windows.Interop;
using talnenia.SDKCommon;
using talnenia.Resources;
using System.Collections.ObjectModel;
using System.Globalization;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;

namespace SystemMechanic.ViewModels
{
    /// <summary>
    /// CreationPolicy.Shared makes the MEF container hand this same instance to every importer.
    /// </summary>
    [Export(typeof(ShellViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShellViewModel : NotificationObject
    {
        private IEventAggregator m_EventAggregator;
        private bool languageMenuAvailable;
        private bool promptLanguageChangeMessage;

        /// <summary>
        /// Backing store for MenuItems, which stays null until SetLangMenu assigns it.
        /// </summary>
        private ObservableCollection<LangMenu> _menuItems;
        private bool isEnglishLanguage;

        /// <summary>
        /// Captured once at construction. Convert.ToInt32 rounds to the nearest integer with halves
        /// going to even, so 767.5 becomes 768.
        /// </summary>
        int WindowHeight = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);

        int WindowWidth = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);

        /// <summary>
        /// Language code in effect. SetLangMenu sets it from the settings store, and it is replaced
        /// only when a change is confirmed.
        /// </summary>
        private string m_CurrentlySelectedLanguage = "";
        /// <summary>
        /// Language picked in the menu but not yet confirmed. It is reset to empty after either
        /// answer to the prompt.
        /// </summary>
        private string m_NewlySelectedLanguage = "";
        
        /// <summary>
        /// MEF supplies both arguments when it builds the shared instance.
        /// </summary>
        [ImportingConstructor]
        public ShellViewModel(IEventAggregator eventAggregator, AppContext menuController)
        {
            m_EventAggregator = eventAggregator;

            // Initialize all commands
            MinimizeCommand = new DelegateCommand<Window>(OnMinimize);
            MaximizeCommand = new DelegateCommand<Window>(OnMaximize);
            CloseCommand = new DelegateCommand<Window>(OnClose);            
            HelpCommand = new DelegateCommand(HelpClick);

            // This is a static event, so the handler keeps this instance reachable for as long as
            // the subscription lasts.
            GlobalSDKEvents.PendingActionEvent += new PendingActionHandler(GlobalSDKEvents_PendingActionEvent);
            
            CheckForUpdateCommand = new DelegateCommand(CheckForUpdateClick);


            OptionsCommand = new DelegateCommand(OptionsClick);

            // SystemMechanic menu entries
            SafetyNetCommand = new DelegateCommand(SafetyNetButtonClicked);
            InstallOnAnotherComputerCommand = new DelegateCommand(InstallOnAnotherComputerClick);
            ActivationKeyCommand = new DelegateCommand(ActivationKeyCommandClick);

            // the header entry 'About' command
            AboutCommand = new DelegateCommand<Window>(AboutClick);

            // language commands
            LanguageSelectionCommand = new DelegateCommand<string>(LanguageSelectionClick);
            ChangeLanguageCommand = new DelegateCommand(LanguageChangeClick);
            DontChangeLanguageCommand = new DelegateCommand(DontLanguageChangeClick);
                        
            // Display the default screen - the overview   

            m_EventAggregator.GetEvent<OverviewSelectedEvent>().Publish(0);
            // These subscriptions are registered only after OverviewSelectedEvent has been
            // published, so that first publish does not reach them.
            eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(RefreshProductInfo);
            eventAggregator.GetEvent<RepairSelectedEvent>().Subscribe(OnSetSafetyNetEnabled);
            eventAggregator.GetEvent<MenuLockUnlockEvent>().Subscribe(MenuLockUnlock);

            // Fills ProductName and ProductVersion before the first render. The tool id argument
            // is ignored.
            RefreshProductInfo(0);

            // Order matters here. SetLangMenu builds MenuItems and stores a default language.
            // SetUserSettings then applies that language and sets the checkmarks. The Windows
            // Update check runs last, so its disabling is not overwritten.
            SetLangMenu();
            SetUserSettings();
            CheckWindowsUpdateRestartingState();
        }

        /// <summary>
        /// A pending action disables Options, and Options comes back when the same event reports
        /// that nothing is pending.
        /// </summary>
        void GlobalSDKEvents_PendingActionEvent(ToolEnum toolId, ActionEnum action, bool pending)
        {
            // disable the options when a SDK action needs user action but shell is active
            OptionsEnabled = !pending;
        }

        // If it is still WU restarting state, disable all menus.
        private void CheckWindowsUpdateRestartingState()
        {
            // Outside the Windows Update restarting state, nothing is changed and every flag keeps
            // its default of true.
            if (CommonUtil.IsWindowsUpdating() == false) {
                return;
            }
            // Only these five flags are cleared. MenuAvailable and the update check are left as
            // they are.
            SafetyNetEnabled = false;
            LanguageMenuEnabled = false;
            OptionsEnabled = false;
            HelpEnabled = false;
            MinimizeEnabled = false;            
        }

        public void CallChangeUICulture()
        {
            // Notifies subscribers that the UI culture changed. The payload 0 carries no
            // information.
            m_EventAggregator.GetEvent<UICultureChangeEvent>().Publish(0);
        }
        #region ICommand properties
        // returns the commands that are bound to the buttons on the view

        /// <summary>
        /// Minimises the application window
        /// </summary>
        public DelegateCommand<Window> MinimizeCommand { get; set; }
        /// <summary>
        /// Maximises the application window
        /// </summary>
        public DelegateCommand<Window> MaximizeCommand { get; set; }
        /// <summary>
        /// Closes the application
        /// </summary>
        public DelegateCommand<Window> CloseCommand { get; set; }
        public DelegateCommand<Window> WindowsOrPhoneCommand { get; set; }
        /// <summary>
        /// Displays the help window
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }
        /// <summary>
        /// Checks for an update on the product
        /// </summary>
        public ICommand CheckForUpdateCommand { get; set; }
        /// <summary>
        /// Displays the options page
        /// </summary>
        public ICommand OptionsCommand { get; set; }
        /// <summary>
        /// Clicks to use the safetynet.
        /// </summary>
        public ICommand SafetyNetCommand { get; set; }
        /// <summary>
        /// Installs product on another computer.
        /// </summary>
        public ICommand InstallOnAnotherComputerCommand { get; set; }
        /// <summary>
        /// Enters activation key.
        /// </summary>
        public ICommand ActivationKeyCommand { get; set; }
        /// <summary>
        /// Displays the about window
        /// </summary>
        public DelegateCommand<Window> AboutCommand { get; set; }

        /// <summary>
        /// Selects language on the dropdown list
        /// </summary>
        public ICommand LanguageSelectionCommand { get; set; }

        /// <summary>
        /// Confirms the language change and restarts the application
        /// </summary>
        public ICommand ChangeLanguageCommand { get; set; }

        /// <summary>
        /// Cancels the language change and keeps the current language
        /// </summary>
        public ICommand DontChangeLanguageCommand { get; set; }

        #endregion
        #region Methods for ICommands
        /// <summary>
        /// Called when the HelpCommand is fired. Displays the help window
        /// </summary>
        private void HelpClick()
        {
            // Opens the help link returned by EntitlementController through the browser helper.
            talnenia.Controller.Utils.StartBrowserProcess(EntitlementController.GetHelpLink());
        }

        private void CheckForUpdateClick()
        {
            // Starts the installer in its manual update-check mode.
            talnenia.Controller.Controller.Instance.StartSmartInstaller(TaskSchedulerConstants.ManualCheckForUpdate);
        }

        private void SafetyNetButtonClicked()
        {
            // The event is published first so subscribers can prepare before the SafetyNetControl
            // view is shown.
            m_EventAggregator.GetEvent<SafetyNetSelectedEvent>().Publish(0);
            talnenia.Infrastructure.AppContext.DisplayFullView("SafetyNetControl");
        }

        private void OnSetSafetyNetEnabled(bool Enabled)
        {
            // Driven by RepairSelectedEvent, so the repair module decides whether SafetyNet can be
            // used.
            SafetyNetEnabled = Enabled;
        }

        /// <summary>
        /// Called when the home OptionsCommand is fired. Displays the Options 
        /// </summary>
        private void OptionsClick()
        {
            // As with SafetyNet, subscribers are notified before the options view is displayed.
            m_EventAggregator.GetEvent<OptionsSelectedEvent>().Publish(0);
            talnenia.Infrastructure.AppContext.DisplayFullView("SMOptionsControl");
        }

        private void ActivationKeyCommandClick()
        {
            m_EventAggregator.GetEvent<ActivationKeySelectedEvent>().Publish(0);
        }

        private void InstallOnAnotherComputerClick()
        {
            m_EventAggregator.GetEvent<InstallOnAnotherComputerSelectedEvent>().Publish(0);
        }

        private void AboutClick(Window window)
        {
            // The window is passed as the payload, so the subscriber can relate the About dialog
            // to it.
            m_EventAggregator.GetEvent<AboutWindowSelectedEvent>().Publish(window);
        }
        
        private void RefreshProductInfo(int toolId)
        {
            // Re-read on every EntitlementUpdatedEvent, so the shown name and version follow
            // entitlement changes.
            ProductName = EntitlementController.GetProductName();
            ProductVersion = talnenia.Controller.Utils.GetCurrentProductVersion();
        }

        /// <summary>
        /// Called when the MinimizeCommand is fired. Minimises the app window
        /// </summary>
        /// <param name="window"></param>
        private void OnMinimize(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Called when the MaximizeCommand is fired. Maximises the app window
        /// </summary>
        /// <param name="window"></param>
        private void OnMaximize(Window window)
        {
            // The style is forced to None before each toggle, so the window stays borderless in
            // both states.
            window.WindowStyle = WindowStyle.None;
            if (window.WindowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
            }
            else
            {
                window.WindowState = WindowState.Maximized;
            }
        }
        /// <summary>
        /// Called when the CloseCommand is fired. Closes the app
        /// </summary>
        /// <param name="window"></param>
        private void OnClose(Window window)
        {
            // OnClose ignores its window argument, which is why LanguageChangeClick can pass null.
            if (m_EventAggregator != null) 
            {
                // Lets subscribers clean up before shutdown, using the string "AppClose" as the
                // payload.
                m_EventAggregator.GetEvent<AppCloseEvent>().Publish("AppClose");
            }

            // Application.Current.Shutdown(0) asks WPF to shut down, and the call returns. The
            // process exit below is what ends the method for good.
            Application.Current.Shutdown(0);
            // after cleaning up, environment exit to ensure all background threads dies
            Environment.Exit(0);
        }
        #endregion

        #region UI Binded Elements
        /// <summary>
        /// These guarded setters raise PropertyChanged only when the value actually changes.
        /// Setting the same value again notifies no one.
        /// </summary>
        bool languageMenuEnabled = true;
        public bool LanguageMenuEnabled
        {
            get
            {
                return languageMenuEnabled;
            }
            set
            {
                if (languageMenuEnabled != value)
                {
                    languageMenuEnabled = value;
                    RaisePropertyChanged(() => LanguageMenuEnabled);
                }
            }
        }

        bool helpEnabled = true;
        public bool HelpEnabled
        {
            get
            {
                return helpEnabled;
            }
            set
            {
                if (helpEnabled != value)
                {
                    helpEnabled = value;
                    RaisePropertyChanged(() => HelpEnabled);
                }
            }
        }

        bool minimizeEnabled = true;
        public bool MinimizeEnabled
        {
            get
            {
                return minimizeEnabled;
            }
            set
            {
                if (minimizeEnabled != value)
                {
                    minimizeEnabled = value;
                    RaisePropertyChanged(() => MinimizeEnabled);
                }
            }
        }

        bool optionsEnabled = true;
        public bool OptionsEnabled
        {
            get
            {
                return optionsEnabled;
            }
            set
            {
                if (optionsEnabled != value)
                {
                    optionsEnabled = value;
                    RaisePropertyChanged(() => OptionsEnabled);
                }
            }
        }

        bool safetyNetEnabled = true;
        public bool SafetyNetEnabled
        {
            get
            {
                return safetyNetEnabled;
            }
            set
            {
                if (safetyNetEnabled != value)
                {
                    safetyNetEnabled = value;
                    RaisePropertyChanged(() => SafetyNetEnabled);
                }
            }
        }

        /// <summary>
        /// Unlike the flags above, this setter raises PropertyChanged on every assignment.
        /// </summary>
        public bool LanguageMenuAvailable
        {
            get
            {
                return languageMenuAvailable;
            }
            set
            {
                languageMenuAvailable = value;
                RaisePropertyChanged(() => LanguageMenuAvailable);
            }
        }

        /// <summary>
        /// True while the confirm-or-cancel language prompt should be shown.
        /// </summary>
        public bool PromptLanguageChangeMessage
        {
            get
            {
                return promptLanguageChangeMessage;
            }
            set
            {
                promptLanguageChangeMessage = value;
                RaisePropertyChanged(() => PromptLanguageChangeMessage);
            }
        }

        bool menuAvailable = true;
        public bool MenuAvailable
        {
            get
            {
                return menuAvailable;
            }
            set
            {
                menuAvailable = value;
                RaisePropertyChanged(() => MenuAvailable);
            }
        }

        /// <summary>
        /// A lock request hides the menu and an unlock shows it again.
        /// </summary>
        void MenuLockUnlock(bool isLock)
        {
            MenuAvailable = !isLock;
        }
        
        string productName = "";
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                if (productName != value)
                {
                    productName = value;
                    RaisePropertyChanged(() => ProductName);
                }
            }
        }

        string productVersion = "";
        public string ProductVersion
        {
            get
            {
                return productVersion;
            }
            set
            {
                if (productVersion != value)
                {
                    productVersion = value;
                    RaisePropertyChanged(() => ProductVersion);
                }
            }
        }
        #endregion
        #region Language UI 

        /// <summary>
        /// A subfolder counts as a language only if it holds the resources assembly directly inside
        /// it.
        /// </summary>
        private bool IsLangFileExist(string SubdirPath) {
            string filePath = Path.Combine(SubdirPath, "talneniaResources.resources.dll");

            if (File.Exists(filePath))
                return true;
            return false;
        }

        public ObservableCollection<LangMenu> MenuItems
        {
            get { return _menuItems; }
            set
            {
                _menuItems = value;
                RaisePropertyChanged(() => MenuItems);
            }
        }

        public bool IsEnglishLanguage
        {
            get
            {
                return isEnglishLanguage;
            }
            set
            {
                isEnglishLanguage = value;
                RaisePropertyChanged(() => IsEnglishLanguage);
            }
        }

        /// <summary>
        /// Builds the language entries and makes sure a language is stored. English is always the
        /// first entry. Each further entry comes from a subfolder that holds the resources assembly
        /// and whose name is a culture name CultureInfo accepts.
        /// </summary>
        private void SetLangMenu() {
            // Directory.GetDirectories returns immediate subfolders only, so nested folders are
            // not scanned.
            string[] subDirs = Directory.GetDirectories(TalneniaFolderPaths.AppLocation);
            string subDirName = "";

            ObservableCollection<LangMenu> menuItems = new ObservableCollection<LangMenu>();

            //Generate default English tab
            CultureInfo culture = new CultureInfo("en");
            // For "en", NativeName is "English" and Name is "en", which becomes the
            // CommandParameter.
            menuItems.Add(new LangMenu { Header = culture.NativeName.ToString(), CommandParameter = culture.Name.ToString() });
                        
            foreach (string subdir in subDirs) {
                if (IsLangFileExist(subdir)) {
                    // Keeps only the text after the last separator, so a path ending in "\de"
                    // yields "de".
                    subDirName = subdir.Remove(0, subdir.LastIndexOf(Path.DirectorySeparatorChar)+1);
                    
                    // new CultureInfo throws for names it does not recognise, and the empty catch
                    // simply skips that folder.
                    try {
                        CultureInfo ci = new CultureInfo(subDirName);
                        menuItems.Add(new LangMenu { Header = ci.NativeName.ToString(), CommandParameter = ci.Name.ToString() });
                    }
                    catch{}
                }
            }

            MenuItems = menuItems;

            // An empty result means no language has been saved yet.
            string language = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.Language);

            // if we have more than English
            if (menuItems.Count > 1)
            {
                // The menu is shown only when at least one language besides English was found.
                LanguageMenuAvailable = true;

                if (string.IsNullOrEmpty(language))
                {
                    // On first run, the system's installed UI culture is used in lowercase, for
                    // example "de-de".
                    language = System.Globalization.CultureInfo.InstalledUICulture.Name.ToLower();

                    // The installed culture is kept only if it starts with some entry's parameter.
                    // For example, "de-de" matches "de" and is stored as "de-de". Any English
                    // culture such as "en-us" becomes plain "en". With no match, the fallback is
                    // "en".
                    if (menuItems.Any(l => language.StartsWith(l.CommandParameter.ToLower())))
                    {
                        if (language.StartsWith("en"))
                        {
                            language = "en";
                        }
                    }
                    else
                        language = "en";

                    // Saves the first-run choice so later starts skip this detection.
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.Language, language, true);
                }
            }
            // if only English
            else
            {
                // With only the English entry, the menu is hidden and the language defaults to
                // "en".
                LanguageMenuAvailable = false;

                if (string.IsNullOrEmpty(language))
                {
                    language = "en";

                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.Language, language, true);
                }
            }

            // Records the stored or chosen value as the baseline that a later change is compared
            // against.
            m_CurrentlySelectedLanguage = language;
        }
        
        /// <summary>
        /// Nothing is applied yet. The choice waits in the pending field until the user confirms or
        /// cancels.
        /// </summary>
        public virtual void LanguageSelectionClick(string language)
        {
            PromptLanguageChangeMessage = true;
            m_NewlySelectedLanguage = language;
        }

        /// <summary>
        /// Applies the pending language, saves it, and records the previous language as OldLanguage
        /// when it differs. It stops the tray, schedules the executable to start again with a delay
        /// of 5, and exits. The relaunch must be scheduled before OnClose, because Environment.Exit
        /// does not return.
        /// </summary>
        public virtual void LanguageChangeClick()
        {
            PromptLanguageChangeMessage = false;

            SetLanguage(m_NewlySelectedLanguage);
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.Language, m_NewlySelectedLanguage, true);

            if (!(m_CurrentlySelectedLanguage.Equals(m_NewlySelectedLanguage)))
            {
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.OldLanguage, m_CurrentlySelectedLanguage, true);
            }
            m_CurrentlySelectedLanguage = m_NewlySelectedLanguage;
            m_NewlySelectedLanguage = ""; 

            Controller.Instance.StopSystemShieldTray();
            talnenia.Controller.Utils.ExecuteDelayed(Path.Combine(TalneniaFolderPaths.AppLocation, TalneniaFolderPaths.SystemMechanicExecutableName), 5);
            // Ends the process, so the new culture takes effect in the relaunched instance.
            OnClose(null);
        }

        /// <summary>
        /// Passing false skips the culture switch and only puts the checkmarks and
        /// IsEnglishLanguage back to the current language.
        /// </summary>
        public virtual void DontLanguageChangeClick()
        {
            PromptLanguageChangeMessage = false; 
            m_NewlySelectedLanguage = "";
            SetLanguage(m_CurrentlySelectedLanguage, false);
        }

        /// <summary>
        /// When isChanged is true, this switches the UI culture, the date format and the SDK
        /// locale, then broadcasts the culture change. In both modes it updates the checkmarks and
        /// IsEnglishLanguage. Everything sits inside a single try with an empty catch. An
        /// unrecognised culture name, or a null MenuItems, stops the method at that point without
        /// any error.
        /// </summary>
        private void SetLanguage(string language, bool isChanged = true)
        {
            try
            {
                if (isChanged)
                {
                    CultureManager.UICulture = new CultureInfo(language);
                    // English restores the saved backup date format, and every other language
                    // takes the format of the new UI culture.
                    if (language.ToLower().StartsWith("en"))
                    {
                        Controller.DateTimeFormat = Controller.BackupDateTimeFormat;
                    }
                    else
                    {
                        Controller.DateTimeFormat = CultureManager.UICulture.DateTimeFormat;
                    }
                    SDKModel.SetLocale(language);
                    CallChangeUICulture();
                }

                // The comparison is exact and case-sensitive. A stored "de" checks the "de" entry,
                // but a stored "de-de" checks no entry.
                foreach (var i in MenuItems)
                {
                    i.IsChecked = false;
                    if (i.CommandParameter.Equals(language))
                    {
                        i.IsChecked = true;
                    }
                }

                // Any code starting with "en", such as "en" or "en-gb", counts as English.
                if (language.ToLower().StartsWith("en"))
                {
                    IsEnglishLanguage = true;
                }
                else
                {
                    IsEnglishLanguage = false;
                }
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Applies the stored language at startup. SetLangMenu, which runs just before this in the
        /// constructor, writes a value when none is stored, so the empty case is skipped only if
        /// that value is missing.
        /// </summary>
        public void SetUserSettings()
        {   
            string language = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.Language);

            if (!(String.IsNullOrEmpty(language))) {                
                SetLanguage(language);
            }
        }
    }
}
