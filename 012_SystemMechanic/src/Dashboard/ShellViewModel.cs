/*
 * Backs the main window as a shared view model exported through MEF. It holds bindable flags that
 * decide which component tabs are visible or activated and which trial banners and overlays they
 * show. It also exposes commands for the window chrome, the menus and navigation, and runs the
 * two-step language menu. The constructor creates every command and subscribes to Prism events for
 * entitlement updates, repair selection and menu locking. It then reads entitlement state through
 * RefreshProductInfo, builds the language menu, applies the saved language and decides the trial
 * overlays. Navigation goes through AppContext.DisplayView, and most menu actions publish an
 * ABControllerActionEvent.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SMCommon;
using SMInfrastructure.Utility;
using SystemMechanic.Dashboard.AppViewModel;
using SystemMechanic.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Resources;
using talnenia.Resources.Resources;
using talnenia.SDKModels;
using talnenia.SDK.Interop;
using SMInfrastructure.Resources;
using App = System.Windows.Application;

namespace SystemMechanic.Dashboard
{
    /// <summary>
    /// Exported as a shared part, so MEF gives the same instance to every importer. Its language
    /// selection, overlay flags and menu flags are therefore common to every view bound to it.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ShellViewModel))]
    public class ShellViewModel : BindableBase
    {
        /// <summary>
        /// Set once in the constructor. It is used to subscribe to incoming events and to publish
        /// navigation, culture, action and close events, and OnClose still checks it for null
        /// before publishing.
        /// </summary>
        private IEventAggregator _eventAggregator;

        private int _screenHeight = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);
        private int _screenWidth = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);

        /// <summary>
        /// _curLanguage holds the culture name now in effect, set by SetLangMenu and
        /// LanguageChangeClick. _newLanguage holds a selection that waits for the user to confirm
        /// or cancel, and it is reset to empty after either answer.
        /// </summary>
        private string _curLanguage = "";
        private string _newLanguage = "";

        /// <summary>
        /// Backing fields for the window, menu and trial commands. The Window-typed commands
        /// receive the bound window as their command parameter.
        /// </summary>
        private DelegateCommand<Window> _minimizeCommand;
        private DelegateCommand<Window> _maximizeCommand;
        private DelegateCommand<Window> _closeCommand;
        private DelegateCommand _helpCommand;
        private ICommand _checkForUpdateCommand;
        private ICommand _optionsCommand;
        private ICommand _safetyNetCommand;
        private ICommand _installOnAnotherComputerCommand;
        private ICommand _activationKeyCommand;
        private DelegateCommand<Window> _aboutCommand;
        private ICommand _viewMessageCommand;
        private ICommand _languageSelectionCommand;
        private ICommand _changeLanguageCommand;
        private ICommand _dontChangeLanguageCommand;
        private DelegateCommand<Window> _windowsOrPhoneCommand;

        /// <summary>
        /// Navigation commands, one per component tab. Each one is wired in the constructor to a
        /// Navigate method that opens that component's view through AppContext.DisplayView.
        /// </summary>
        private ICommand _malwareKillerCommand;
        private ICommand _systemShiledCommand;
        private ICommand _systemMechanicCommand;
        private ICommand _searchRecoverCommand;
        private ICommand _driveScrubberCommand;
        private ICommand _byePassCommand;
        private ICommand _privacyGuardianCommand;

        /// <summary>
        /// Commands used by the trial overlays: activate, enter a key, decide later, add time and
        /// close the application.
        /// </summary>
        private ICommand _activateCommand;
        private ICommand _trialModalEnterKeyCommand;
        private ICommand _decideLaterButtonCommand;
        private ICommand _upgradeTimeCommand;
        private ICommand _closeApplicationCommand;

        /// <summary>
        /// Set by RefreshProductInfo from EntitlementController.IsAnyProductActivated. Unlike the
        /// surrounding properties, it does not go through SetProperty.
        /// </summary>
        public bool ProductNotActivated { get; set; }

        /// <summary>
        /// Each activated flag is set by RefreshProductInfo to true unless that component's
        /// entitlement state is ComponentState.ToBeRemoved. The SM flag is afterwards forced back
        /// to true even in that state.
        /// </summary>
        private bool _smActivated;
        public bool SMActivated
        {
            get { return _smActivated; }
            set { SetProperty<bool>(ref _smActivated, value); }
        }

        private bool _pgActivated;
        public bool PGActivated
        {
            get { return _pgActivated; }
            set { SetProperty<bool>(ref _pgActivated, value); }
        }

        private bool _bpActivated;
        public bool BPActivated
        {
            get { return _bpActivated; }
            set { SetProperty<bool>(ref _bpActivated, value); }
        }

        private bool _mkActivated;
        public bool MKActivated
        {
            get { return _mkActivated; }
            set { SetProperty<bool>(ref _mkActivated, value); }
        }

        private bool _ssActivated;
        public bool SSActivated
        {
            get { return _ssActivated; }
            set { SetProperty<bool>(ref _ssActivated, value); }
        }

        private bool _srActivated;
        public bool SRActivated
        {
            get { return _srActivated; }
            set { SetProperty<bool>(ref _srActivated, value); }
        }

        private bool _dsActivated;
        public bool DSActivated
        {
            get { return _dsActivated; }
            set { SetProperty<bool>(ref _dsActivated, value); }
        }

        /// <summary>
        /// Trial banners are rebuilt from each component's entitlement state on every
        /// RefreshProductInfo. A new instance replaces the old one rather than changing it in
        /// place.
        /// </summary>
        private TrialBanner _smTrialBanner;
        public TrialBanner SMTrialBanner
        {
            get { return _smTrialBanner; }
            set { SetProperty<TrialBanner>(ref _smTrialBanner, value); }
        }

        private TrialBanner _pgTrialBanner;
        public TrialBanner PGTrialBanner
        {
            get { return _pgTrialBanner; }
            set { SetProperty<TrialBanner>(ref _pgTrialBanner, value); }
        }

        private TrialBanner _bpTrialBanner;
        public TrialBanner BPTrialBanner
        {
            get { return _bpTrialBanner; }
            set { SetProperty<TrialBanner>(ref _bpTrialBanner, value); }
        }

        private TrialBanner _mkTrialBanner;
        public TrialBanner MKTrialBanner
        {
            get { return _mkTrialBanner; }
            set { SetProperty<TrialBanner>(ref _mkTrialBanner, value); }
        }

        private TrialBanner _ssTrialBanner;
        public TrialBanner SSTrialBanner
        {
            get { return _ssTrialBanner; }
            set { SetProperty<TrialBanner>(ref _ssTrialBanner, value); }
        }

        private TrialBanner _srTrialBanner;
        public TrialBanner SRTrialBanner
        {
            get { return _srTrialBanner; }
            set { SetProperty<TrialBanner>(ref _srTrialBanner, value); }
        }

        private TrialBanner _dsTrialBanner;
        public TrialBanner DSTrialBanner
        {
            get { return _dsTrialBanner; }
            set { SetProperty<TrialBanner>(ref _dsTrialBanner, value); }
        }

        /// <summary>
        /// Alert buttons are created once in the constructor with an empty caption and a false
        /// flag, each wired to its own click handler below. RefreshProductInfo does not touch them.
        /// </summary>
        private AlertButton _smAlertButton;
        public AlertButton SMAlertButton
        {
            get { return _smAlertButton; }
            set { SetProperty<AlertButton>(ref _smAlertButton, value); }
        }

        private AlertButton _pgAlertButton;
        public AlertButton PGAlertButton
        {
            get { return _pgAlertButton; }
            set { SetProperty<AlertButton>(ref _pgAlertButton, value); }
        }

        private AlertButton _bpAlertButton;
        public AlertButton BPAlertButton
        {
            get { return _bpAlertButton; }
            set { SetProperty<AlertButton>(ref _bpAlertButton, value); }
        }

        private AlertButton _mkAlertButton;
        public AlertButton MKAlertButton
        {
            get { return _mkAlertButton; }
            set { SetProperty<AlertButton>(ref _mkAlertButton, value); }
        }

        private AlertButton _ssAlertButton;
        public AlertButton SSAlertButton
        {
            get { return _ssAlertButton; }
            set { SetProperty<AlertButton>(ref _ssAlertButton, value); }
        }

        private AlertButton _srAlertButton;
        public AlertButton SRAlertButton
        {
            get { return _srAlertButton; }
            set { SetProperty<AlertButton>(ref _srAlertButton, value); }
        }

        private AlertButton _dsAlertButton;
        public AlertButton DSAlertButton
        {
            get { return _dsAlertButton; }
            set { SetProperty<AlertButton>(ref _dsAlertButton, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SMAlertClick()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PGAlertClick()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BPAlertClick()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MKAlertClick()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SSAlertClick()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SRAlertClick()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DSAlertClick()
        {
        }

        /// <summary>
        /// Recomputed from EntitlementController.OfflineTrialExpired on every RefreshProductInfo,
        /// so it follows the entitlement data rather than any dismissal by the user.
        /// </summary>
        private bool _displayOfflineTrialExpiryOverlay;
        public bool DisplayOfflineTrialExpiryOverlay
        {
            get { return _displayOfflineTrialExpiryOverlay; }
            set { SetProperty<bool>(ref _displayOfflineTrialExpiryOverlay, value); }
        }

        /// <summary>
        /// The red and orange overlays are set only by PerformTrialMessaging in this class and
        /// cleared by DecideLaterClick. PerformTrialMessaging clears both before it sets one, so at
        /// most one is true after it runs.
        /// </summary>
        private bool _displayTrialExpiryRedOverlay;
        public bool DisplayTrialExpiryRedOverlay
        {
            get { return _displayTrialExpiryRedOverlay; }
            set { SetProperty(ref _displayTrialExpiryRedOverlay, value); }
        }

        private bool _displayTrialExpiryOrangeOverlay;
        public bool DisplayTrialExpiryOrangeOverlay
        {
            get { return _displayTrialExpiryOrangeOverlay; }
            set { SetProperty(ref _displayTrialExpiryOrangeOverlay, value); }
        }

        /// <summary>
        /// Computed from TrialDaysLeft on every read and has no backing field, so
        /// UpdateTrialMessaging raises its change notification by name. Example: 5 days gives the
        /// n-days text formatted with 5, 1 gives the one-day text and 0 gives the tomorrow text.
        /// Any negative count falls through to the expired text.
        /// </summary>
        public string TrialWillExpireText
        {
            get
            {
                if (EntitlementController.TrialDaysLeft > 1)
                    return string.Format(talnenia.Resources.Resources.Resources.trial_will_expire_in_n_days, EntitlementController.TrialDaysLeft);
                else if (EntitlementController.TrialDaysLeft == 1)
                    return talnenia.Resources.Resources.Resources.trial_will_expire_in_one_day;
                else if (EntitlementController.TrialDaysLeft == 0)
                    return talnenia.Resources.Resources.Resources.trial_will_expire_tommorow;
                return talnenia.Resources.Resources.Resources.trial_period_expired;
            }
        }

        /// <summary>
        /// The enable flags start true, and CheckWindowsUpdateRestartingState turns five of them
        /// off at startup while Windows is updating. Only SafetyNetEnabled, through
        /// RepairSelectedEvent, and OptionsEnabled, through the SDK pending-action event, are
        /// turned back on in this class.
        /// </summary>
        private bool _languageMenuEnabled = true;
        public bool LanguageMenuEnabled
        {
            get { return _languageMenuEnabled; }
            set { SetProperty(ref _languageMenuEnabled, value); }
        }

        private bool _helpEnabled = true;
        public bool HelpEnabled
        {
            get { return _helpEnabled; }
            set { SetProperty(ref _helpEnabled, value); }
        }

        private bool _minimizeEnabled = true;
        public bool MinimizeEnabled
        {
            get { return _minimizeEnabled; }
            set { SetProperty(ref _minimizeEnabled, value); }
        }

        private bool _optionsEnabled = true;
        public bool OptionsEnabled
        {
            get { return _optionsEnabled; }
            set { SetProperty(ref _optionsEnabled, value); }
        }

        private bool _safetyNetEnabled = true;
        public bool SafetyNetEnabled
        {
            get { return _safetyNetEnabled; }
            set { SetProperty(ref _safetyNetEnabled, value); }
        }

        /// <summary>
        /// Tab visibility flags. ProcessStandAloneMode sets all seven of them on each
        /// RefreshProductInfo, either from the standalone component or from entitlement support.
        /// </summary>
        private bool _smModeVisible = true;
        public bool SMModeVisible
        {
            get { return _smModeVisible; }
            set { SetProperty(ref _smModeVisible, value); }
        }

        private bool _mkModeVisible = true;
        public bool MKModeVisible
        {
            get { return _mkModeVisible; }
            set { SetProperty(ref _mkModeVisible, value); }
        }

        private bool _ssModeVisible = true;
        public bool SSModeVisible
        {
            get { return _ssModeVisible; }
            set { SetProperty(ref _ssModeVisible, value); }
        }

        private bool _pgModeVisible = true;
        public bool PGModeVisible
        {
            get { return _pgModeVisible; }
            set { SetProperty(ref _pgModeVisible, value); }
        }

        private bool _srModeVisible = true;
        public bool SRModeVisible
        {
            get { return _srModeVisible; }
            set { SetProperty(ref _srModeVisible, value); }
        }

        private bool _bpModeVisible = true;
        public bool BPModeVisible
        {
            get { return _bpModeVisible; }
            set { SetProperty(ref _bpModeVisible, value); }
        }

        private bool _dsModeVisible = true;
        public bool DSModeVisible
        {
            get { return _dsModeVisible; }
            set { SetProperty(ref _dsModeVisible, value); }
        }

        /// <summary>
        /// Starts true and is only ever cleared, by RefreshProductInfo when
        /// EntitlementController.IsRegistryCleanup is false. Nothing in this class sets it back to
        /// true.
        /// </summary>
        private bool _safetyNetAvailable = true;
        public bool SafetyNetAvailable
        {
            get { return _safetyNetAvailable; }
            set { SetProperty(ref _safetyNetAvailable, value); }
        }

        /// <summary>
        /// Set by SetLangMenu: true when at least one translated language folder was found besides
        /// the built-in English entry.
        /// </summary>
        private bool _languageMenuAvailable = true;
        public bool LanguageMenuAvailable
        {
            get { return _languageMenuAvailable; }
            set { SetProperty(ref _languageMenuAvailable, value); }
        }

        /// <summary>
        /// True while the confirm-language-change prompt is shown. LanguageSelectionClick sets it,
        /// and both LanguageChangeClick and DontLanguageChangeClick clear it.
        /// </summary>
        private bool _promptLanguageChangeMessage;
        public bool PromptLanguageChangeMessage
        {
            get { return _promptLanguageChangeMessage; }
            set { SetProperty(ref _promptLanguageChangeMessage, value); }
        }

        /// <summary>
        /// Starts true and is toggled only by MenuLockUnlock, in response to MenuLockUnlockEvent.
        /// </summary>
        private bool _menuAvailable = true;
        public bool MenuAvailable
        {
            get { return _menuAvailable; }
            set { SetProperty(ref _menuAvailable, value); }
        }

        /// <summary>
        /// Handler for MenuLockUnlockEvent. A payload of true locks the menu (MenuAvailable becomes
        /// false), and false unlocks it.
        /// </summary>
        private void MenuLockUnlock(bool isLock)
        {
            MenuAvailable = !isLock;
        }

        /// <summary>
        /// Refreshed from EntitlementController.GetProductName on each RefreshProductInfo.
        /// </summary>
        private string _productName = string.Empty;
        public string ProductName
        {
            get { return _productName; }
            set { SetProperty<string>(ref _productName, value); }
        }


        /// <summary>
        /// Filled from CommonUtil.GetCurrentProductVersion on each RefreshProductInfo.
        /// </summary>
        private string _versionStr = string.Empty;
        public string ProductVersion
        {
            get { return _versionStr; }
            set { SetProperty<string>(ref _versionStr, value); }
        }

        /// <summary>
        /// Name of the SM application taken from the entitlement data. RefreshProductInfo
        /// substitutes a fixed literal name when the lookup returns null or empty.
        /// </summary>
        private string _smProductName;
        public string SMProductName
        {
            get { return _smProductName; }
            set { SetProperty<string>(ref _smProductName, value); }
        }

        /// <summary>
        /// Setting visibility also writes the height backing field, to 50 when visible and 0 when
        /// hidden. TopMenuBarHeight has no setter, so this setter is the only path that changes the
        /// height.
        /// </summary>
        private bool _topMenuBarVisible;
        public bool TopMenuBarVisible
        {
            get { return _topMenuBarVisible; }
            set
            {
                SetProperty<bool>(ref _topMenuBarVisible, value);
                SetProperty<int>(ref _topMenuBarHeight, value ? 50 : 0);
            }
        }

        private int _topMenuBarHeight;

        public int TopMenuBarHeight
        {
            get { return _topMenuBarHeight; }
        }

        #region Language Menu

        /// <summary>
        /// Purpose:  Check if needed language file exists
        /// </summary>
        /// <param name="SubdirPath">parent directory</param>
        private bool IsLangFileExist(string SubdirPath)
        {
            // A subdirectory counts as a language folder only when it contains the file named by
            // SMConstants.FileName. SetLangMenu then treats the folder's own name as a culture
            // name.
            if (File.Exists(Path.Combine(SubdirPath, SMConstants.FileName)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Replaced as a whole by SetLangMenu. After that, only each item's IsChecked changes,
        /// through SetLanguage.
        /// </summary>
        private ObservableCollection<LangMenu> _menuItems;
        public ObservableCollection<LangMenu> MenuItems
        {
            get { return _menuItems; }
            set { SetProperty<ObservableCollection<LangMenu>>(ref _menuItems, value); }
        }

        /// <summary>
        /// Set by SetLanguage each time it runs successfully. It needs both an English language and
        /// InstallOnAnotherComputer to be true.
        /// </summary>
        private bool _isEnglishLanguage = false;
        public bool IsEnglishLanguage
        {
            get { return _isEnglishLanguage; }
            set { SetProperty<bool>(ref _isEnglishLanguage, value); }
        }

        /// <summary>
        /// Setup language menu
        /// </summary>
        private void SetLangMenu()
        {
            // Scans only the immediate subdirectories of the application folder. Each folder that
            // holds the language file and is named after a valid culture becomes a menu entry.
            string[] dirs = Directory.GetDirectories(SMConstants.AppLocation);
            string subFolder = "";
            ObservableCollection<LangMenu> menus = new ObservableCollection<LangMenu>();
            // English is always the first entry and needs no folder, so the menu has at least one
            // item. The CommandParameter carries the culture name that SetLanguage later compares
            // against.
            System.Globalization.CultureInfo ci2 = new System.Globalization.CultureInfo("en");
            menus.Add(new LangMenu { Header = ci2.NativeName.ToString(), CommandParameter = ci2.Name.ToString() });

            foreach (string dir in dirs)
            {
                if (IsLangFileExist(dir))
                {
                    // Keeps only the text after the last directory separator. Example: a directory
                    // path ending in de yields "de", which is then tried as a culture name.
                    subFolder = dir.Remove(0, dir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    try
                    {
                        // A folder whose name is not a valid culture makes the CultureInfo
                        // constructor throw. The empty catch skips that folder, so it never
                        // appears in the menu.
                        System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(subFolder);
                        menus.Add(new LangMenu { Header = ci.NativeName.ToString(), CommandParameter = ci.Name.ToString() });
                    }
                    catch { }
                }
            }

            MenuItems = menus;
            string userLanguageSetting = Settings.AppData.Language;
            // More than one entry means at least one translation exists. In that case the menu is
            // offered, and a missing saved language is chosen from the installed OS culture.
            if (menus.Count > 1)
            {
                LanguageMenuAvailable = true;
                if (String.IsNullOrEmpty(userLanguageSetting))
                {
                    try
                    {
                        // Matches in two passes against the lowercased installed UI culture name.
                        // Example: with entries en, de and fr-FR, "de-de" matches de in the first
                        // pass. "fr-ca" fails the first pass because "fr-fr" is not its prefix,
                        // then matches fr-FR in the second pass, which compares only the first two
                        // letters. "ja-jp" matches neither pass and becomes "en".
                        userLanguageSetting = System.Globalization.CultureInfo.InstalledUICulture.Name.ToLower();

                        if (menus.Any(l => userLanguageSetting.StartsWith(l.CommandParameter.ToLower())))
                        {
                            userLanguageSetting = menus.Single(l => userLanguageSetting.StartsWith(l.CommandParameter.ToLower())).CommandParameter;
                        }
                        else if (menus.Any(l => userLanguageSetting.StartsWith(l.CommandParameter.ToLower().Substring(0, 2))))
                        {
                            userLanguageSetting = menus.Single(l => userLanguageSetting.StartsWith(l.CommandParameter.ToLower().Substring(0, 2))).CommandParameter;
                        }
                        else
                        {
                            userLanguageSetting = "en";
                        }
                    }
                    catch
                    {
                    }
                    // Covers an installed culture that reports an empty name, so English is saved
                    // rather than an empty string.
                    if (String.IsNullOrEmpty(userLanguageSetting))
                    {
                        userLanguageSetting = "en";
                    }
                    // The detected language is saved only when no language was stored before, so
                    // an earlier explicit choice is never overwritten here.
                    Settings.AppData.Language = userLanguageSetting;
                }
            }
            else
            {
                // With only English available the menu is hidden, and an empty saved setting is
                // filled with "en" and saved.
                LanguageMenuAvailable = false;
                if (String.IsNullOrEmpty(userLanguageSetting))
                {
                    userLanguageSetting = "en";
                    Settings.AppData.Language = userLanguageSetting;

                }
            }
            // Records the saved or detected language as current. SetUserSettings then applies it.
            _curLanguage = userLanguageSetting;
        }

        /// <summary>
        /// First step of a two-step change. It shows the confirmation prompt and remembers the
        /// choice without applying anything yet.
        /// </summary>
        public virtual void LanguageSelectionClick(string language)
        {
            PromptLanguageChangeMessage = true;
            _newLanguage = language;
        }

        /// <summary>
        /// Confirmed change. It applies and saves the pending language, and stores the previous
        /// language in OldLanguage only when it really differs. It then restarts the application so
        /// that every view starts under the new culture.
        /// </summary>
        public virtual void LanguageChangeClick()
        {
            PromptLanguageChangeMessage = false;
            SetLanguage(_newLanguage);
            Settings.AppData.Language = _newLanguage;

            if (!_curLanguage.Equals(_newLanguage))
            {
                Settings.AppData.OldLanguage = _curLanguage;
            }

            _curLanguage = _newLanguage;
            _newLanguage = "";

            // Kills the tray process and schedules the main executable to start again with a delay
            // argument of 5. This process then exits through OnClose, which does not read its
            // window argument, so passing null is accepted.
            CommonUtil.KillProcess(SMConstants.SSTrayAppProcessName);
            string process = Path.Combine(SMConstants.AppLocation, talnenia.Common.TalneniaFolderPaths.SystemMechanicExecutableName);
            CommonUtil.ExecuteDelayed(process, 5);

            OnClose(null);
        }

        /// <summary>
        /// Cancelled change: the culture stays as it is. SetLanguage with isChanged false only
        /// resets the menu checkmarks to the current language and recomputes IsEnglishLanguage.
        /// </summary>
        public virtual void DontLanguageChangeClick()
        {
            PromptLanguageChangeMessage = false;
            _newLanguage = "";
            SetLanguage(_curLanguage, false);
        }

        /// <summary>
        /// With isChanged true, it switches the UI culture, the date format and the SDK locale,
        /// then announces the change. In both modes it checks only the menu entry whose
        /// CommandParameter equals the language exactly (a case-sensitive match) and unchecks all
        /// the others.
        /// </summary>
        private void SetLanguage(string language, bool isChanged = true)
        {
            // The whole body sits in a try with an empty catch. An invalid culture name stops the
            // work at the CultureInfo constructor, leaving culture, checkmarks and
            // IsEnglishLanguage as they were. The same happens if MenuItems has not been built
            // yet.
            try
            {
                if (isChanged)
                {
                    CultureManager.UICulture = new System.Globalization.CultureInfo(language);
                    // Any English culture restores the stored backup date format. Every other
                    // culture takes its date format from the new UI culture.
                    if (language.ToLower().StartsWith("en"))
                    {
                        Controller.DateTimeFormat = Controller.BackupDateTimeFormat;
                    }
                    else
                    {
                        Controller.DateTimeFormat = CultureManager.UICulture.DateTimeFormat;
                    }
                    SDKModel.SetLocale(language);
                    // Published only after the culture, date format and locale are set, so
                    // subscribers read the new values.
                    CallChangeUICulture();

                }
                // Relies on SetLangMenu having built MenuItems. The constructor calls SetLangMenu
                // before SetUserSettings for this reason.
                foreach (var l in MenuItems)
                {
                    l.IsChecked = false;
                    if (l.CommandParameter.Equals(language))
                    {
                        l.IsChecked = true;
                    }
                }
                if (language.ToLower().StartsWith("en") && EntitlementController.InstallOnAnotherComputer)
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

        /// <summary>
        /// Applies the saved language at startup as a full change, because isChanged defaults to
        /// true, so UICultureChangeEvent is also published. An empty setting leaves the culture
        /// untouched.
        /// </summary>
        public void SetUserSettings()
        {
            string language = Settings.AppData.Language;
            if (!String.IsNullOrEmpty(language))
            {
                SetLanguage(language);
            }
        }

        #endregion


        /// <summary>
        /// The order of steps matters. The commands exist before any binding reads them.
        /// RefreshProductInfo runs once directly, and because both trial overlays are still false,
        /// its UpdateTrialMessaging call returns early. SetLangMenu must come before
        /// SetUserSettings, because SetLanguage walks MenuItems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ImportingConstructor]
        public ShellViewModel(IEventAggregator eventAggregator, AppContext menuController)
        {
            _eventAggregator = eventAggregator;

            MinimizeCommand = new DelegateCommand<Window>(OnMinimize);
            MaximizeCommand = new DelegateCommand<Window>(OnMaximize);

            CloseCommand = new DelegateCommand<Window>(OnClose);
            HelpCommand = new DelegateCommand(HelpClick);
            // Subscribes to a static SDK event. The handler keeps this instance referenced for as
            // long as that event source holds it.
            GlobalSDKEvents.PendingActionEvent += GlobalSDKEvents_PendingActionEvent;
            CheckForUpdateCommand = new DelegateCommand(CheckForUpdateClick);
            OptionsCommand = new DelegateCommand(OptionsClick);
            SafetyNetCommand = new DelegateCommand(SafetyNetButtonClicked);

            InstallOnAnotherComputerCommand = new DelegateCommand(InstallOnAnotherComputerClick);
            ActivationKeyCommand = new DelegateCommand(ActivationKeyCommandClick);
            AboutCommand = new DelegateCommand<Window>(AboutClick);
            LanguageSelectionCommand = new DelegateCommand<string>(LanguageSelectionClick);
            ChangeLanguageCommand = new DelegateCommand(LanguageChangeClick);
            DontChangeLanguageCommand = new DelegateCommand(DontLanguageChangeClick);

            MalwareKillerCommand = new DelegateCommand(NavigateMalwareKiller);
            SystemShiledCommand = new DelegateCommand(NavigateSystemShield);
            SystemMechanicCommand = new DelegateCommand(NavigateSystemMechanic);
            SearchRecoverCommand = new DelegateCommand(NavigateSearchRecover);
            DriveScrubberCommand = new DelegateCommand(NavigateDriveScrubber);
            ByePassCommand = new DelegateCommand(NavigateByePass);
            PrivacyGuardianCommand = new DelegateCommand(NavigatePrivacyGuardian);

            ActivateCommand = new DelegateCommand(ActivateClick);
            TrialModalEnterKeyCommand = new DelegateCommand(EnterActivationKeyClick);
            DecideLaterButtonCommand = new DelegateCommand(DecideLaterClick);
            UpgradeTimeCommand = new DelegateCommand(AddTimeClick);
            CloseApplicationCommand = new DelegateCommand(CloseApplicationClick);

            // Announces overview selection with a payload of 0 as soon as the commands exist,
            // before the entitlement subscriptions below are made.
            _eventAggregator.GetEvent<OverviewSelectedEvent>().Publish(0);
            // EntitlementUpdatedEvent re-runs RefreshProductInfo, RepairSelectedEvent sets
            // SafetyNetEnabled, and MenuLockUnlockEvent drives MenuAvailable.
            _eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(RefreshProductInfo);
            _eventAggregator.GetEvent<RepairSelectedEvent>().Subscribe(OnSetSafetyNetEnabled);
            _eventAggregator.GetEvent<MenuLockUnlockEvent>().Subscribe(MenuLockUnlock);


            RefreshProductInfo(0);

            SetLangMenu();
            SetUserSettings();
            // Disables the chrome controls if Windows is in the middle of an update. Nothing in
            // this startup sequence turns them back on.
            CheckWindowsUpdateRestartingState();
            // Alert buttons are created after the first RefreshProductInfo, which does not read
            // them, each with an empty caption and a false flag.
            SMAlertButton = new AlertButton(new DelegateCommand(SMAlertClick), "", false);
            PGAlertButton = new AlertButton(new DelegateCommand(PGAlertClick), "", false);
            BPAlertButton = new AlertButton(new DelegateCommand(BPAlertClick), "", false);
            SSAlertButton = new AlertButton(new DelegateCommand(SSAlertClick), "", false);
            MKAlertButton = new AlertButton(new DelegateCommand(MKAlertClick), "", false);
            SRAlertButton = new AlertButton(new DelegateCommand(SRAlertClick), "", false);
            DSAlertButton = new AlertButton(new DelegateCommand(DSAlertClick), "", false);

            // Trial overlays are decided last, once entitlement data has been read. Later
            // refreshes re-evaluate them only while one is already showing.
            if (EntitlementController.IsTrialState)
                PerformTrialMessaging();
            
        }

        /// <summary>
        /// When ApplicationConstants.StandaloneComponent names a single component, exactly that tab
        /// is visible and the other six are hidden. All the SM-family component types map to the SM
        /// tab.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessStandAloneMode()
        {
            switch (ApplicationConstants.StandaloneComponent)
            {
                case ApplicationConstants.ComponentType.ByePass:
                    {
                        BPModeVisible = true;
                        MKModeVisible = false;
                        SSModeVisible = false;
                        SMModeVisible = false;
                        SRModeVisible = false;
                        DSModeVisible = false;
                        PGModeVisible = false;
                    }
                    break;

                case ApplicationConstants.ComponentType.SystemMechanic:
                case ApplicationConstants.ComponentType.Dashboard:
                case ApplicationConstants.ComponentType.CleanMemory:
                case ApplicationConstants.ComponentType.FixPCProblems:
                case ApplicationConstants.ComponentType.ProtectPC:
                case ApplicationConstants.ComponentType.SaveDiskSpace:
                case ApplicationConstants.ComponentType.MakeInternetFaster:
                case ApplicationConstants.ComponentType.TuneUpAndImprove:
                    {
                        BPModeVisible = false;
                        MKModeVisible = false;
                        SSModeVisible = false;
                        SMModeVisible = true;
                        SRModeVisible = false;
                        DSModeVisible = false;
                        PGModeVisible = false;
                    }
                    break;

                case ApplicationConstants.ComponentType.PrivacyGuardian:
                    {
                        BPModeVisible = false;
                        MKModeVisible = false;
                        SSModeVisible = false;
                        SMModeVisible = false;
                        SRModeVisible = false;
                        DSModeVisible = false;
                        PGModeVisible = true;
                    }
                    break;

                case ApplicationConstants.ComponentType.MalwareKiller:
                    {
                        BPModeVisible = false;
                        MKModeVisible = true;
                        SSModeVisible = false;
                        SMModeVisible = false;
                        SRModeVisible = false;
                        DSModeVisible = false;
                        PGModeVisible = false;
                    }
                    break;

                case ApplicationConstants.ComponentType.SystemShield:
                    {
                        BPModeVisible = false;
                        MKModeVisible = false;
                        SSModeVisible = true;
                        SMModeVisible = false;
                        SRModeVisible = false;
                        DSModeVisible = false;
                        PGModeVisible = false;
                    }
                    break;

                case ApplicationConstants.ComponentType.SearchRecover:
                    {
                        BPModeVisible = false;
                        MKModeVisible = false;
                        SSModeVisible = false;
                        SMModeVisible = false;
                        SRModeVisible = true;
                        DSModeVisible = false;
                        PGModeVisible = false;
                    }
                    break;

                case ApplicationConstants.ComponentType.DriveScrubber:
                    {
                        BPModeVisible = false;
                        MKModeVisible = false;
                        SSModeVisible = false;
                        SMModeVisible = false;
                        SRModeVisible = false;
                        DSModeVisible = true;
                        PGModeVisible = false;
                    }
                    break;

                // With no standalone component, each tab is visible unless its entitlement state
                // is NotSupported. Example: if only the PG entitlement reports NotSupported, six
                // tabs show and PGModeVisible is false.
                default:
                    {
                        BPModeVisible = EntitlementController.ByePass.State != ComponentState.NotSupported;
                        MKModeVisible = EntitlementController.MalwareKiller.State != ComponentState.NotSupported;
                        SSModeVisible = EntitlementController.SystemShield.State != ComponentState.NotSupported;
                        SMModeVisible = EntitlementController.SystemMechanic.State != ComponentState.NotSupported;
                        SRModeVisible = EntitlementController.SearchAndRecover.State != ComponentState.NotSupported;
                        DSModeVisible = EntitlementController.DriveScrubber.State != ComponentState.NotSupported;
                        PGModeVisible = EntitlementController.PrivacyGuardian.State != ComponentState.NotSupported;
                    }
                    break;
            }
        }



        /// <summary>
        /// Only the latest event counts. A pending value of true disables Options and false
        /// re-enables it, whatever toolId or action the event came from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GlobalSDKEvents_PendingActionEvent(ToolEnum toolId, ActionEnum action, bool pending)
        {
            OptionsEnabled = !pending;
        }

        /// <summary>
        /// Opens the SM dashboard view. Unlike the other navigation methods, its last ViewContext
        /// argument is 1 rather than 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateSystemMechanic()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.SMDashboardViewName, SMConstants.AntiMalwareProContent, _eventAggregator.GetEvent<OverviewSelectedEvent>(), 1), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigatePrivacyGuardian()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.PrivacyGuardianDashboardViewName, SMConstants.PrivacyGuardianDashboardContent, _eventAggregator.GetEvent<PrivacyGuardianDashboardSelectedEvent>(), 0), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateByePass()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.ByePassViewName, talnenia.Resources.Resources.Resources.byepass, _eventAggregator.GetEvent<ByePassSelectedEvent>(), 0), true);
        }

        /// <summary>
        /// Chooses the view from the shared scan flag. While a scan is running, the scan view and
        /// its selection event are used; otherwise the start view is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateMalwareKiller()
        {
            if (!AppContext.SharedContext.IsMKScanStarted)
                AppContext.DisplayView(new ViewContext(SMConstants.MalwareKillerViewName, SMConstants.MKScanDetailContent, _eventAggregator.GetEvent<MalwareKillerSelectedEvent>(), 0), true);
            else
                AppContext.DisplayView(new ViewContext(SMConstants.MalwareKillerScanViewName, SMConstants.MKScanDetailContent, _eventAggregator.GetEvent<MalwareKillerScanSelectedEvent>(), 0), true);
        }

        /// <summary>
        /// Before a scan starts, the pro view is used only when the entitlement includes the
        /// component and SystemShieldUtil.IsAVInstalled reports true; otherwise the report view
        /// opens. During a scan, it reopens the pro view with a null event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateSystemShield()
        {
            if (!AppContext.SharedContext.IsSSScanStarted)
            {
                if (EntitlementController.IsSystemShield && SystemShieldUtil.IsAVInstalled())
                    AppContext.DisplayView(new ViewContext(SMConstants.AntiMalwareProViewName, SMConstants.AntiMalwareProContent, _eventAggregator.GetEvent<AntiMalwareProSelectedEvent>(), 0), true);
                else
                    AppContext.DisplayView(new ViewContext(SMConstants.AntiMalwareReportViewName, SMConstants.AntiMalwareProContent, _eventAggregator.GetEvent<AntiMalwareReportSelectedEvent>(), 0), true);
            }
            else
                AppContext.DisplayView(new ViewContext(SMConstants.AntiMalwareProViewName, SMConstants.AntiMalwareProContent, null, 0), true);
        }

        /// <summary>
        /// Like the other navigation methods, it passes the view name, a content key and the
        /// component's selection event, with true as the second DisplayView argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateSearchRecover()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.SearchRecoverViewName, SMConstants.SearchRecoverContent, _eventAggregator.GetEvent<SearchRecoverySelectedEvent>(), 0), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateDriveScrubber()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.DriveScrubberWipeWizardViewName, SMConstants.DriveScrubberContent, _eventAggregator.GetEvent<DriveScrubberWipeWizardSelectedEvent>(), 0), true);
        }

        /// <summary>
        /// Returns at once unless CommonUtil.IsWindowsUpdating reports true. In that case it
        /// disables Safety Net, the language menu, Options, Help and Minimize together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckWindowsUpdateRestartingState()
        {
            if (!CommonUtil.IsWindowsUpdating())
            {
                return;
            }

            SafetyNetEnabled = false;
            LanguageMenuEnabled = false;
            OptionsEnabled = false;
            HelpEnabled = false;
            MinimizeEnabled = false;
        }

        /// <summary>
        /// Publishes UICultureChangeEvent with a payload of 0. SetLanguage calls it after each real
        /// culture switch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CallChangeUICulture()
        {
            _eventAggregator.GetEvent<UICultureChangeEvent>().Publish(0);
        }

        /// <summary>
        /// Maps TrialReminderState to at most one overlay. SecondOrange shows orange, and FirstRed
        /// and SecondRed both show red. Every other state leaves both hidden, because both are
        /// cleared first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PerformTrialMessaging()
        {
            DisplayTrialExpiryOrangeOverlay = false;
            DisplayTrialExpiryRedOverlay = false;

            switch (EntitlementController.TrialReminder)
            {
                case TrialReminderState.SecondOrange:
                    DisplayTrialExpiryOrangeOverlay = true;
                    break;
                case TrialReminderState.FirstRed:
                    DisplayTrialExpiryRedOverlay = true;
                    break;
                case TrialReminderState.SecondRed:
                    DisplayTrialExpiryRedOverlay = true;
                    break;
            }
        }

        /// <summary>
        /// Re-evaluates the overlays only while one is already visible, so after DecideLaterClick
        /// hides them, an entitlement refresh does not bring them back. It then raises
        /// TrialWillExpireText, because that text is computed and has no setter to notify.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTrialMessaging()
        {
            if (!DisplayTrialExpiryOrangeOverlay && !DisplayTrialExpiryRedOverlay)
                return;

            PerformTrialMessaging();

            OnPropertyChanged("TrialWillExpireText");
        }

        /// <summary>
        /// The command properties are plain wrappers without change notification. They are assigned
        /// in the constructor, so bindings made afterwards see the final command.
        /// </summary>
        public DelegateCommand<Window> MinimizeCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _minimizeCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _minimizeCommand = value; }
        }

        public DelegateCommand<Window> MaximizeCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _maximizeCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _maximizeCommand = value; }
        }

        public DelegateCommand<Window> CloseCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _closeCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _closeCommand = value; }
        }

        public DelegateCommand<Window> WindowsOrPhoneCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _windowsOrPhoneCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _windowsOrPhoneCommand = value; }
        }

        public DelegateCommand HelpCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _helpCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _helpCommand = value; }
        }

        public ICommand CheckForUpdateCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _checkForUpdateCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _checkForUpdateCommand = value; }
        }

        public ICommand OptionsCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _optionsCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _optionsCommand = value; }
        }

        public ICommand SafetyNetCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _safetyNetCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _safetyNetCommand = value; }
        }

        public ICommand InstallOnAnotherComputerCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _installOnAnotherComputerCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _installOnAnotherComputerCommand = value; }
        }

        public ICommand ActivationKeyCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _activationKeyCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _activationKeyCommand = value; }
        }

        public DelegateCommand<Window> AboutCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _aboutCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _aboutCommand = value; }
        }

        public ICommand LanguageSelectionCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _languageSelectionCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _languageSelectionCommand = value; }
        }

        public ICommand ChangeLanguageCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _changeLanguageCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _changeLanguageCommand = value; }
        }

        public ICommand DontChangeLanguageCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dontChangeLanguageCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dontChangeLanguageCommand = value; }
        }

        public ICommand MalwareKillerCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _malwareKillerCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _malwareKillerCommand = value; }
        }

        public ICommand SystemShiledCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _systemShiledCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _systemShiledCommand = value; }
        }

        public ICommand SystemMechanicCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _systemMechanicCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _systemMechanicCommand = value; }
        }

        public ICommand SearchRecoverCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _searchRecoverCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _searchRecoverCommand = value; }
        }

        public ICommand DriveScrubberCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _driveScrubberCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _driveScrubberCommand = value; }
        }

        public ICommand ByePassCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _byePassCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _byePassCommand = value; }
        }

        public ICommand PrivacyGuardianCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _privacyGuardianCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _privacyGuardianCommand = value; }
        }

        public ICommand ActivateCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _activateCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _activateCommand = value; }
        }

        public ICommand DecideLaterButtonCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _decideLaterButtonCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _decideLaterButtonCommand = value; }
        }

        public ICommand TrialModalEnterKeyCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _trialModalEnterKeyCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _trialModalEnterKeyCommand = value; }
        }

        public ICommand UpgradeTimeCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _upgradeTimeCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _upgradeTimeCommand = value; }
        }

        public ICommand CloseApplicationCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _closeApplicationCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _closeApplicationCommand = value; }
        }

        /// <summary>
        /// Publishes SupportSmartEntry instead of Activate in two cases: when the SM component is
        /// in GracePeriodNoActivation, or when email activation is in use and no serial number is
        /// stored. Every other case publishes Activate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateClick()
        {
            if (EntitlementController.SystemMechanic.State == ComponentState.GracePeriodNoActivation ||
                (EntitlementController.IsEmailActivation && (string.IsNullOrEmpty(EntitlementController.SerialNumber))))
            {
                _eventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.SupportSmartEntry);
                return;
            }
            _eventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.Activate);
        }

        /// <summary>
        /// Opens the help link supplied by the entitlement controller in the default browser.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HelpClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetHelpLink(), WebBrowsers.Default);
        }

        /// <summary>
        /// Calls GetAddTimeLink with an empty string argument and opens the returned link in the
        /// default browser.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddTimeClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""), WebBrowsers.Default);
        }

        /// <summary>
        /// Ends the process at once with ExitCode.OfflineTrialExpired. Unlike OnClose, it publishes
        /// no AppCloseEvent and does not call Application.Shutdown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseApplicationClick()
        {
            Environment.Exit(ExitCode.OfflineTrialExpired);
        }

        /// <summary>
        /// Publishes the Update action first, then launches the installer with one argument string.
        /// That string joins the manual-check constant and the sync-mode constant with a space.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckForUpdateClick()
        {
            _eventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.Update);

            Controller.Instance.StartSmartInstaller(TaskSchedulerConstants.ManualCheckForUpdate + " " + CommonConstants.ActiveSyncMode);
        }

        /// <summary>
        /// The Safety Net view, like the Options view, is opened with an empty content key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SafetyNetButtonClicked()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.SafetyNetViewName, "", _eventAggregator.GetEvent<SafetyNetSelectedEvent>(), 0), true);
        }

        /// <summary>
        /// Handler for RepairSelectedEvent. The payload sets SafetyNetEnabled directly, so this
        /// event can re-enable the button after CheckWindowsUpdateRestartingState turned it off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSetSafetyNetEnabled(bool Enabled)
        {
            SafetyNetEnabled = Enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OptionsClick()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.SMOptionsViewName, "", _eventAggregator.GetEvent<OptionsSelectedEvent>(), 0), true);
        }

        /// <summary>
        /// Publishes EnterSerial from the menu. The trial overlay's enter-key command publishes the
        /// same action and may also dismiss the overlay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivationKeyCommandClick()
        {
            _eventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.EnterSerial);
        }

        /// <summary>
        /// Uses its own event, with a payload of 0, rather than an ABControllerActionEvent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstallOnAnotherComputerClick()
        {
            _eventAggregator.GetEvent<InstallOnAnotherComputerSelectedEvent>().Publish(0);
        }

        /// <summary>
        /// Published as an ABControllerActionEvent, in the same way as Activate and EnterSerial.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AboutClick(Window window)
        {
            _eventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.About);
        }

        /// <summary>
        /// The trial state is read after the publish, so any change made by a subscriber that runs
        /// on the publishing thread is already taken into account. The overlays stay up while the
        /// product is still in trial.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnterActivationKeyClick()
        {
            _eventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.EnterSerial);
            if (!EntitlementController.IsTrialState)
                DecideLaterClick();
        }

        /// <summary>
        /// Hides both trial overlays. PerformTrialMessaging is otherwise called only from the
        /// constructor and from UpdateTrialMessaging, which skips hidden overlays, so this class
        /// does not show them again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DecideLaterClick()
        {
            DisplayTrialExpiryOrangeOverlay = false;
            DisplayTrialExpiryRedOverlay = false;
        }

        /// <summary>
        /// Recomputes all entitlement-driven state. The toolId argument from
        /// EntitlementUpdatedEvent is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshProductInfo(int toolId)
        {
            // Tab visibility is settled first, either from the standalone component or from
            // entitlement support.
            ProcessStandAloneMode();

            // Setting TopMenuBarVisible also sets the bar height to 50 or 0.
            TopMenuBarVisible = EntitlementController.DisplayTabs;
            ProductName = EntitlementController.GetProductName();
            ProductVersion = CommonUtil.GetCurrentProductVersion();

            // This branch only ever hides Safety Net. A later refresh with IsRegistryCleanup true
            // does not show it again.
            if (!EntitlementController.IsRegistryCleanup)
                SafetyNetAvailable = false;

            // Each banner is built from the component's current state, so it is replaced on every
            // refresh.
            SMTrialBanner = new TrialBanner(EntitlementController.SystemMechanic.State);
            PGTrialBanner = new TrialBanner(EntitlementController.PrivacyGuardian.State);
            BPTrialBanner = new TrialBanner(EntitlementController.ByePass.State);
            MKTrialBanner = new TrialBanner(EntitlementController.MalwareKiller.State);
            SSTrialBanner = new TrialBanner(EntitlementController.SystemShield.State);
            SRTrialBanner = new TrialBanner(EntitlementController.SearchAndRecover.State);
            DSTrialBanner = new TrialBanner(EntitlementController.DriveScrubber.State);

            SMActivated = EntitlementController.SystemMechanic.State != ComponentState.ToBeRemoved;
            PGActivated = EntitlementController.PrivacyGuardian.State != ComponentState.ToBeRemoved;
            BPActivated = EntitlementController.ByePass.State != ComponentState.ToBeRemoved;
            MKActivated = EntitlementController.MalwareKiller.State != ComponentState.ToBeRemoved;
            SSActivated = EntitlementController.SystemShield.State != ComponentState.ToBeRemoved;
            SRActivated = EntitlementController.SearchAndRecover.State != ComponentState.ToBeRemoved;
            DSActivated = EntitlementController.DriveScrubber.State != ComponentState.ToBeRemoved;

            ProductNotActivated = !EntitlementController.IsAnyProductActivated();

            // A ToBeRemoved SM component still has its tab marked active. Its banner is rebuilt
            // from the Scan resource text with the flag true, replacing the state-based banner set
            // above.
            if (EntitlementController.SystemMechanic.State == ComponentState.ToBeRemoved)
            {
                SMTrialBanner = new TrialBanner(talnenia.Resources.Resources.Resources.Scan, true);
                SMActivated = true;
            }

            // The null-or-empty check keeps the SM name from ever binding as blank.
            SMProductName = EntitlementController.GetProductName(ApplicationConstants.SMX_ApplicationId);
            if (string.IsNullOrEmpty(SMProductName))
                SMProductName = "System Mechanic";

            // Shows the offline overlay whenever the entitlement reports that the offline trial
            // has expired, on every refresh.
            DisplayOfflineTrialExpiryOverlay = EntitlementController.OfflineTrialExpired;

            // Runs last, so it works from the overlay flags as the constructor or an earlier
            // dismissal left them.
            UpdateTrialMessaging();
        }

        /// <summary>
        /// Minimizes the window passed as the command parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMinimize(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Forces a borderless style on every call, then toggles the state. A maximized window
        /// returns to Normal, and any other state, including Minimized, becomes Maximized.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMaximize(Window window)
        {
            window.WindowStyle = WindowStyle.None;
            if (window.WindowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
                return;
            }
            else
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Publishes AppCloseEvent with "Exit" so subscribers run first, then asks WPF to shut
        /// down. Environment.Exit then ends the process with code 0. The window argument is not
        /// read, which is why LanguageChangeClick can pass null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClose(Window window)
        {
            if (_eventAggregator != null)
            {
                _eventAggregator.GetEvent<AppCloseEvent>().Publish("Exit");
            }
            App.Current.Shutdown(0);
            Environment.Exit(0);
        }
    }
}
