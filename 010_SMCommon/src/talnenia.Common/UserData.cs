/*
 * Exposes the user's settings as typed properties that read through GetProperty and write through
 * SetProperty. The constructor calls CreateMutex, points FileName at the settings database in
 * AppProperties.Instance.AppDataFolder, and migrates an older JSON settings file if one exists. It
 * saves any migrated values, then reloads Items with ReadData and calls WatchFile. Migration holds
 * m_mutex, copies only legacy entries whose names match a public property, and turns numbers that
 * read as tick counts after year 2000 into JSON date text. It deletes the old file once every
 * entry is copied. Setting SelectedTheme also raises ThemeChanged with the new value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime;
using System.Security.Principal;
using System.Threading;
using talnenia.Common;
using talnenia.Controller;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.Common
{
    /// <summary>
    /// Most properties pass an LC.Instance entry as the second argument to GetProperty and
    /// SetProperty; SSFourthActionComboBoxIdx and IsPrivacyGuardianAC pass a string literal equal
    /// to their own name instead.
    /// </summary>
    public class UserData : BaseSettings
    {
         /// <summary>
         /// Raised only from the SelectedTheme setter, after SetProperty returns, with the value
         /// just assigned. It fires on every assignment, including one that repeats the current
         /// theme, and nothing happens when no handler is attached.
         /// </summary>
         public event EventHandler<string> ThemeChanged;

        /// <summary>
        /// Plain public field filled from LC.Instance in the constructor; it does not go through
        /// SetProperty, so assigning it changes only this object.
        /// </summary>
        public string HideToolExpiryDate;

        //Credit decrement version
        public string CreditHideToolExpiryDate;

        private ObservableCollection<string> m_observableCollection;

        /// <summary>
        /// The steps run in a fixed order: CreateMutex comes before ProcessLegacyUserData, which
        /// waits on and releases m_mutex. Migrated values go to SaveData before ReadData replaces
        /// Items, so after construction Items holds what ReadData returned, not the migration
        /// result.
        /// </summary>
        public UserData()
        {
            this.HideToolExpiryDate = LC.Instance[ 992 ];

            //Credit Decrement version
            this.CreditHideToolExpiryDate = LC.Instance[ 1032];

            CreateMutex(LC.Instance[ 1084] + ControllerConstants.SettingsDatabaseName);
            FileName = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.SettingsDatabaseName);
            // Items briefly holds only the migrated entries, keyed by legacy setting name.
            Items = ProcessLegacyUserData();
            // SaveData runs only when at least one legacy setting was copied, so with no legacy
            // file, or no matching names, nothing is written here.
            if (Items.Count > 0)
            {
                SaveData(Items);
            }
            Items = ReadData();
            WatchFile();
        }


        /// <summary>
        /// Returns a dictionary keyed by legacy setting name, which is empty when the old file is
        /// absent or the first entry fails. Deciding whether to save it is left to the caller, as
        /// the constructor does.
        /// </summary>
        public Dictionary<string, object> ProcessLegacyUserData()
        {
            Dictionary<string, object> processedKeys = new Dictionary<string, object>();
            try
            {
                // If an earlier owner exited without releasing, WaitOne throws
                // AbandonedMutexException, yet the calling thread still owns the mutex. The
                // exception is therefore ignored and the migration still runs in the finally
                // block.
                m_mutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
            }
            finally
            {
                try
                {
                    //create a legacy object
                    new LegacyUserData();
                    // The legacy file is looked for in the same folder as the current settings
                    // file, under ControllerConstants.UserDatabaseName.
                    string oldDbPath = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.UserDatabaseName);
                    if (File.Exists(oldDbPath))
                    {
                        // The whole file is parsed into LegacyUserData and only UserSettingsTable
                        // is used. A file holding JSON null, or a table that is null, throws a
                        // NullReferenceException on the next steps, which the catch below
                        // swallows, leaving the old file in place.
                        LegacyUserData legacyUserData = JsonConvert.DeserializeObject<LegacyUserData>(Utils.ReadJSONFromFile(oldDbPath));
                        NameValueColumns [] arrSettings = legacyUserData.UserSettingsTable;

                        foreach(var setting in arrSettings)                        
                        {
                            // Each legacy entry is compared with every public property of the
                            // object's runtime type using case-sensitive ordinal equality, so a
                            // name that differs only in letter case is dropped.
                            foreach (var propertyInfo in this.GetType().GetProperties())
                            {
                                // The entry named by LC.Instance[956], the same entry
                                // LastAnalyzeRunTime passes, is skipped and never copied.
                                if (propertyInfo.Name.Equals(setting.Name)
                                    && !setting.Name.Equals(LC.Instance[ 956] ))//last Analyze Run
                                {                                    
                                    long val;
                                    // Numeric text is tried as a DateTime tick count. For example
                                    // "6" parses to 6 ticks, which lands in year 1, so the text
                                    // "6" is kept as it is. A tick count landing after year 2000
                                    // is stored instead as the JSON text of that DateTime. A
                                    // negative number, or one above DateTime.MaxValue.Ticks, makes
                                    // the DateTime constructor throw, which ends the migration
                                    // through the catch.
                                    if (long.TryParse(setting.Value, out val))
                                    {
                                        DateTime time = new DateTime(val);
                                        if (time.Year > 2000 )                                         
                                        {                                            
                                            // Dictionary.Add throws on a duplicate key, here and
                                            // in the two Add calls below. Two legacy rows with the
                                            // same name therefore stop the migration at the second
                                            // row, and the old file is kept.
                                            processedKeys.Add(setting.Name,  JsonConvert.SerializeObject(time));                                            

                                        }
                                        else
                                        {
                                            processedKeys.Add(setting.Name, setting.Value);
                                        }

                                        
                                        
                                    }
                                    else
                                    {                                        
                                        // Text that is not a whole number, such as a boolean flag,
                                        // is copied as the raw string.
                                        processedKeys.Add(setting.Name, setting.Value);   
                                                                                
                                    }
                                     
                                }
                            }
                        }
                        // Reached only when every entry was processed without an exception. A
                        // failed migration leaves the legacy file for the next UserData
                        // construction to try again.
                        File.Delete(oldDbPath);
                    }

                    
                }
                catch
                {

                }
                finally
                {
                    // The inner finally gives the mutex back whether the migration succeeds,
                    // throws, or finds no legacy file.
                    m_mutex.ReleaseMutex();                    
                }                


                
            }

            // Entries added before an exception stay in the returned dictionary, so the
            // constructor can save a partial set.
            return processedKeys;
        }


        /// <summary>
        /// Like most properties here, it passes one LC.Instance entry as the second argument to
        /// both GetProperty and SetProperty, so reads and writes address the same entry.
        /// </summary>
        public bool IsOnDemandBoost
        {
            get { return GetProperty(true, LC.Instance[ 1122] ); }
            set { SetProperty(value, LC.Instance[ 1122] ); }
        }

        public bool IsPCCleanupRegistry
        {
            get { return GetProperty(true, LC.Instance[ 1156] ); }
            set { SetProperty(value, LC.Instance[ 1156] ); }
        }

        public bool IsPCCleanupInternet
        {
            get { return GetProperty(true, LC.Instance[ 1198] ); }
            set { SetProperty(value, LC.Instance[ 1198] ); }
        }

        public bool IsPCCleanupWindows
        {
            get { return GetProperty(true, LC.Instance[ 1240] ); }
            set { SetProperty(value, LC.Instance[ 1240] ); }
        }

        public bool IsOptimizeStartup
        {
            get { return GetProperty(true, LC.Instance[ 1280] ); }
            set { SetProperty(value, LC.Instance[ 1280] ); }
        }

        public bool IsOptimizeSystemDrive
        {
            get { return GetProperty(true, LC.Instance[ 1318] ); }
            set { SetProperty(value, LC.Instance[ 1318] ); }
        }

        public bool ShowProgressACRepairs
        {
            get { return GetProperty(true, LC.Instance[ 1364] ); }
            set { SetProperty(value, LC.Instance[ 1364] ); }
        }

        public bool ShowProgressACAnalysis
        {
            get { return GetProperty(false, LC.Instance[ 1410] ); }
            set { SetProperty(value, LC.Instance[ 1410] ); }
        }
        public bool DontRunBetweenCheckbox
        {
            get { return GetProperty(false, LC.Instance[ 1458] ); }
            set { SetProperty(value, LC.Instance[ 1458] ); }
        }

        public bool IsShowFreeTrialProductBarChecked
        {
            get { return GetProperty(false, LC.Instance[ 1506] ); }
            set { SetProperty(value, LC.Instance[ 1506] ); }
        }

        /// <summary>
        /// Read and written independently of DontRunStartIdx; nothing in this class keeps the two
        /// in any order relative to each other.
        /// </summary>
        public int DontRunEndIdx
        {
            get { return GetProperty(0, LC.Instance[ 1574] ); }
            set { SetProperty(value, LC.Instance[ 1574] ); }
        }

        public int DontRunStartIdx
        {
            get { return GetProperty(0, LC.Instance[ 1604] ); }
            set { SetProperty(value, LC.Instance[ 1604] ); }
        }

        /// <summary>
        /// The getter passes 6 where DontRunStartIdx and DontRunEndIdx pass 0.
        /// </summary>
        public int TimeFrameFrequencyIndex
        {
            get { return GetProperty(6, LC.Instance[ 1638] ); }
            set { SetProperty(value, LC.Instance[ 1638] ); }
        }

        /// <summary>
        /// Kept as a long tick count, unlike LastAnalyzeRunTime and the other DateTime properties.
        /// </summary>
        public long ACLastTimeRunTicks
        {
            get { return GetProperty(0L, LC.Instance[ 1688] ); }
            set { SetProperty(value, LC.Instance[ 1688] ); }
        }

        public bool DontRunOnBatteryCheckBox
        {
            get { return GetProperty(true, LC.Instance[ 1728] ); }
            set { SetProperty(value, LC.Instance[ 1728] ); }
        }
        public bool WakeACCheckbox
        {
            get { return GetProperty(false, LC.Instance[ 1780] ); }
            set { SetProperty(value, LC.Instance[ 1780] ); }
        }

        public bool PromptBeforeRepair
        {
            get { return GetProperty(true, LC.Instance[ 1812] ); }
            set { SetProperty(value, LC.Instance[ 1812] ); }
        }

        public bool DisplaySummaryAfterRepair
        {
            get { return GetProperty(true, LC.Instance[ 1852] ); }
            set { SetProperty(value, LC.Instance[ 1852] ); }
        }

        public bool SaveUndoRegisrtyTool
        {
            get { return GetProperty(true, LC.Instance[ 1906] ); }
            set { SetProperty(value, LC.Instance[ 1906] ); }
        }

        public bool SaveUndoNetBoosterTool
        {
            get { return GetProperty(true, LC.Instance[ 1950] ); }
            set { SetProperty(value, LC.Instance[ 1950] ); }
        }

        public bool SaveUndoSecurityTool
        {
            get { return GetProperty(true, LC.Instance[ 1998] ); }
            set { SetProperty(value, LC.Instance[ 1998] ); }
        }

        public bool ShowHintsAndTips
        {
            get { return GetProperty(true, LC.Instance[ 2042] ); }
            set { SetProperty(value, LC.Instance[ 2042] ); }
        }

        public bool DisplayDesktopMessages
        {
            get { return GetProperty(true, LC.Instance[ 2078] ); }
            set { SetProperty(value, LC.Instance[ 2078] ); }
        }

        public bool InternetFilesDelete
        {
            get { return GetProperty(true, LC.Instance[ 2126] ); }
            set { SetProperty(value, LC.Instance[ 2126] ); }
        }

        public bool InternetFilesIncinerate
        {
            get { return GetProperty(true, LC.Instance[ 2168] ); }
            set { SetProperty(value, LC.Instance[ 2168] ); }
        }

        public bool AutoExcludeRegistry
        {
            get { return GetProperty(true, LC.Instance[ 2218] ); }
            set { SetProperty(value, LC.Instance[ 2218] ); }
        }
        /// <summary>
        /// ProcessLegacyUserData skips the legacy entry named by this same LC.Instance entry.
        /// </summary>
        public DateTime LastAnalyzeRunTime
        {
            get { return GetProperty(DateTime.MinValue, LC.Instance[ 956] ); }
            set { SetProperty(value, LC.Instance[ 956] ); }
        }
        public bool InternetJunkCannotCleanOverlayDontPromptAgain
        {
            get { return GetProperty(true, LC.Instance[ 2260] ); }
            set { SetProperty(value, LC.Instance[ 2260] ); }
        }

        public bool RestoreDontPromptAgainChecked
        {
            get { return GetProperty(false, LC.Instance[ 2354] ); }
            set { SetProperty(value, LC.Instance[ 2354] ); }
        }

        public bool DeleteDontPromptAgainChecked
        {
            get { return GetProperty(false, LC.Instance[ 2416] ); }
            set { SetProperty(value, LC.Instance[ 2416] ); }
        }
        
        public bool ShowInstallSystemShieldDialog
        {
            get { return GetProperty(true, LC.Instance[ 2476] ); }
            set { SetProperty(value, LC.Instance[ 2476] ); }
        }
        public bool DSFinalConfirmationOverlayDontPromptAgainChecked
        {
            get { return GetProperty(false, LC.Instance[ 2538] ); }
            set { SetProperty(value, LC.Instance[ 2538] ); }
        }

        public bool SMAVMonitor
        {
            get { return GetProperty(true, LC.Instance[ 2638] ); }
            set { SetProperty(value, LC.Instance[ 2638] ); }
        }

        public bool SMFirewallMonitor
        {
            get { return GetProperty(true, LC.Instance[ 2664] ); }
            set { SetProperty(value, LC.Instance[ 2664] ); }
        }

        public DateTime TUDsDownloadDate
        {
            get { return GetProperty(DateTime.MinValue, LC.Instance[ 2702] ); }
            set { SetProperty(value, LC.Instance[ 2702] ); }
        }

        public DateTime ToasterDisplayDate
        {
            get { return GetProperty(DateTime.MinValue, LC.Instance[ 2738] ); }
            set { SetProperty(value, LC.Instance[ 2738] ); }
        }

        /// <summary>
        /// Write-only. It passes a different LC.Instance entry from ProxyPasswordTxt, so the two
        /// are set independently.
        /// </summary>
        public string ProxyPassword
        {
            set { SetProperty(value, LC.Instance[ 2778] ); }
        }


        public bool AutoDetectProxyIsChecked
        {
            get { return GetProperty(true, LC.Instance[ 2808] ); }
            set { SetProperty(value, LC.Instance[ 2808] ); }
        }

        public bool DontUseProxyIsChecked
        {
            get { return GetProperty(false, LC.Instance[ 2860] ); }
            set { SetProperty(value, LC.Instance[ 2860] ); }
        }

        public bool UseSpecificProxyIsChecked
        {
            get { return GetProperty(false, LC.Instance[ 2906] ); }
            set { SetProperty(value, LC.Instance[ 2906] ); }
        }

        public bool ProxyRequiresAuthenticationChecked
        {
            get { return GetProperty(false, LC.Instance[ 2960] ); }
            set { SetProperty(value, LC.Instance[ 2960] ); }
        }

        public string ProxyServerTxt
        {
            get { return GetProperty(LC.Instance[ 3032], ""); }
            set { SetProperty(value, LC.Instance[ 3032] ); }
        }

        public string ProxyPortTxt
        {
            get { return GetProperty(LC.Instance[ 3064], ""); }
            set { SetProperty(value, LC.Instance[ 3064] ); }
        }

        public string ProxyUserNameTxt
        {
            get { return GetProperty(LC.Instance[ 3092], ""); }
            set { SetProperty(value, LC.Instance[ 3092] ); }
        }

        public string ProxyPasswordTxt
        {
            get { return GetProperty(LC.Instance[ 3128], ""); }
            set { SetProperty(value, LC.Instance[ 3128] ); }
        }

        public string SelectedTheme
        {
            get { return GetProperty(LC.Instance[ 3176], ""); }
            // The event is raised after SetProperty, and only if SetProperty returns without
            // throwing.
            set { SetProperty(value, LC.Instance[ 3176] ); ThemeChanged?.Invoke(this, value); }
        }


        public bool SSUseArtificialIntelligenceIsChecked
        {
            get { return GetProperty(true, LC.Instance[ 3264] ); }
            set { SetProperty(value, LC.Instance[ 3264] ); }
        }

        public bool SSDisplayMessageInfectionFoundIsChecked
        {
            get { return GetProperty(true, LC.Instance[ 3340] ); }
            set { SetProperty(value, LC.Instance[ 3340] ); }
        }

        public bool SSStartSSAtStartupIsChecked
        {
            get { return GetProperty(true, LC.Instance[ 3422] ); }
            set { SetProperty(value, LC.Instance[ 3422] ); }
        }

        public bool SSShowStatusIconInTrayIsChecked
        {
            get { return GetProperty(true, LC.Instance[ 3480] ); }
            set { SetProperty(value, LC.Instance[ 3480] ); }
        }

        public bool SSShowProgrsssDuringAVUpdatesIsChecked
        {
            get { return GetProperty(true, LC.Instance[ 3546] ); }
            set { SetProperty(value, LC.Instance[ 3546] ); }
        }

        public bool SSAutoDownloadDefs
        {
            get { return GetProperty(true, LC.Instance[ 3626] ); }
            set { SetProperty(value, LC.Instance[ 3626] ); }
        }

        /// <summary>
        /// Each action index is read and written on its own; nothing here stops two of them from
        /// holding the same value.
        /// </summary>
        public int SSFirstActionComboBoxIdx
        {
            get { return GetProperty(0, LC.Instance[ 3666] ); }
            set { SetProperty(value, LC.Instance[ 3666] ); }
        }

        public int SSSecondActionComboBoxIdx
        {
            get { return GetProperty(1, LC.Instance[ 3718] ); }
            set { SetProperty(value, LC.Instance[ 3718] ); }
        }

        public int SSThirdActionComboBoxIdx
        {
            get { return GetProperty(2, LC.Instance[ 3772] ); }
            set { SetProperty(value, LC.Instance[ 3772] ); }
        }

        public int SSFourthActionComboBoxIdx
        {
            // Uses the literal property name in place of an LC.Instance entry, the same literal
            // for get and set.
            get { return GetProperty(3, "SSFourthActionComboBoxIdx"); }
            set { SetProperty(value, "SSFourthActionComboBoxIdx"); }
        }

        public int SSCheckForUpdatesIdx
        {
            get { return GetProperty(2, LC.Instance[ 3824] ); }
            set { SetProperty(value, LC.Instance[ 3824] ); }
        }

        /// <summary>
        /// Write-only like ProxyPassword; no getter is defined in this class.
        /// </summary>
        public string SSSelectedDrivesList
        {
            set { SetProperty(value, LC.Instance[ 3868] ); }
        }

        public DateTime SSFullScanDateTime
        {
            get { return GetProperty(DateTime.MinValue, LC.Instance[ 3912] ); }
            set { SetProperty(value, LC.Instance[ 3912] ); }
        }

        public bool MKAutoUploadChecked
        {
            get { return GetProperty(true, LC.Instance[ 3952] ); }
            set { SetProperty(value, LC.Instance[ 3952] ); }
        }

        public bool PGFilterAutostart
        {
            get { return GetProperty(true, LC.Instance[ 3994] ); }
            set { SetProperty(value, LC.Instance[ 3994] ); }
        }

        public bool IsPrivacyGuardianAC
        {
            // Like SSFourthActionComboBoxIdx, uses its own name as a literal for both get and set.
            get { return GetProperty(true, "IsPrivacyGuardianAC"); }
            set { SetProperty(value, "IsPrivacyGuardianAC"); }
        }

        public bool PGNotificationsEnabled
        {
            get { return GetProperty(true, LC.Instance[ 4032] ); }
            set { SetProperty(value, LC.Instance[ 4032] ); }
        }

        public int PGNotificationsIndx
        {
            get { return GetProperty(0, LC.Instance[ 4080] ); }
            set { SetProperty(value, LC.Instance[ 4080] ); }
        }

        public bool WindowsNotificationCenterAlerts
        {
            get { return GetProperty(true, LC.Instance[ 4122] ); }
            set { SetProperty(value, LC.Instance[ 4122] ); }
        }
    }
}
