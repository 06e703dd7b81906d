/*
 * Keeps antivirus definition files current and installs or removes the engine that uses them.
 * UpdateDefs downloads an index ini and compares its CurVersion with the version the engine
 * reports. When they differ, it downloads a second ini and follows a chain of def.<id> sections,
 * each giving a file name, size, SHA-256 and next id, collecting local paths in DefList.
 * UpdateDatFiles hands that list to the engine downloader and deletes the files. Engine install
 * runs msiexec on a downloaded MSI and writes an uninstall registry entry, which uninstall later
 * reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using Microsoft.Win32;
using SMCommon;
using SM.SystemShield;
using MELBETIX.ActiveBridge;

namespace talnenia.SSDefs
{
    /// <summary>
    /// Holds at most one AVDefsDownloader in DefsDownloader; StopDownload and Dispose act only on
    /// the instance currently held there.
    /// </summary>
    public sealed class AVDownloader : IDisposable
    {
        #region Constants
        
        /// <summary>
        /// Prefix of each definition section name; for example, version "101" is read from section
        /// "def.101" with keys such as "def.101.name".
        /// </summary>
        private const string AV_DEF = "def.";
        /// <summary>
        /// Section of the index ini that holds CurVersion and CurDefsFile.
        /// </summary>
        private const string SS_DEFS = "defs";
        
        #endregion

        private AVDefsDownloader DefsDownloader;
        /// <summary>
        /// Local paths of definition files added during the current download run. UpdateDatFiles
        /// passes them to the engine, and their count goes into the history record.
        /// </summary>
        private List<string> DefList = new List<string>();

        #region Public Functions
        /// <summary>
        /// Returns true when definitions were already current, were updated, or the retry in the
        /// catch succeeded. Returns false when the engine cannot be initialized even after an
        /// install attempt, reports no version, or the index download and retry both fail.
        /// </summary>
        public bool UpdateDefs()
        {
            var defUrl = "";
            IniFileReader avIniReader = null;

            var avIni = Path.Combine(SystemShieldConstants.DefsFolder, SystemShieldConstants.SSDefsIni);
            
            try
            {
                if (!Directory.Exists(SystemShieldConstants.DefsFolder))
                {
                    Directory.CreateDirectory(SystemShieldConstants.DefsFolder);
                }
                
                // A failed index download jumps to the catch. With avIniReader still null there,
                // the catch reports failure over the pipe and returns false.
                if (!UpdaterUtil.DownloadFile(BackendConstants.AVDefsURL, avIni))
                {
                    throw new IOException("AVDefs ini not downloaded: " + BackendConstants.AVDefsURL);
                }

                if (File.Exists(avIni))
                {
                    var reader = new IniFileReader(avIni);
                    var localDefsVersion = reader.GetEntryValue(SS_DEFS, "CurVersion");
                    var defsFilePath = reader.GetEntryValue(SS_DEFS, "CurDefsFile");

                    
                    using (DefsDownloader = new AVDefsDownloader())
                    {
                        // If the engine downloader cannot initialize, the engine is installed and
                        // a new downloader is initialized once more. These false returns send no
                        // pipe message from this method; InstallAVEngine sends its own.
                        if (!DefsDownloader.Init())
                        {
                            //Try to install AVEngine
                            if (InstallAVEngine())
                            {
                                //Recreating defsDownloader object
                                DefsDownloader = new AVDefsDownloader();
                                if (!DefsDownloader.Init())
                                {    
                                    return false;
                                }
                            }
                            else
                            {    
                                return false;
                            }   
                        }

                        var avDefsVersion = DefsDownloader.GetDefVersion();
                        if (string.IsNullOrEmpty(avDefsVersion))
                        {
                            return false;
                        }

                        // Any difference triggers an update, not only a newer index; for example,
                        // CurVersion "101" against engine "100" downloads, and "100" against "100"
                        // skips straight to the status update.
                        if (string.IsNullOrEmpty(localDefsVersion) || !avDefsVersion.Equals(localDefsVersion))
                        {
                            // Keeps the address up to and including the last slash; for example,
                            // "a/b/defs.ini" gives "a/b/", and each file name from the chain is
                            // appended to it.
                            defUrl = defsFilePath.Substring(0, defsFilePath.LastIndexOf('/') + 1);
                            DefList = new List<string>();

                            var avDefFile = Path.Combine(SystemShieldConstants.DefsFolder, SystemShieldConstants.AVDefsIni);
                            UpdaterUtil.DownloadFile(defsFilePath, avDefFile);

                            avIniReader = new IniFileReader(avDefFile);
                            // The chain starts at the section for the version the engine already
                            // has. For example, engine "100" reads def.100 (nextId 101), then
                            // def.101 (nextId Current), and stops there after downloading
                            // def.101's file.
                            var avDef = ReadAVDefinition(avIniReader, avDefsVersion);

                            // ReadAVDefinition returns null for a missing section or a read error,
                            // which ends the loop without throwing.
                            while (avDef != null)
                            {
                                if (!DownloadAVDefs(avDef, defUrl))
                                {
                                    throw new IOException("AVDefs file not downloaded: " + avDef.Name);
                                }

                                if (avDef.NextId.Equals("Current", StringComparison.OrdinalIgnoreCase))
                                {
                                    break;
                                }

                                avDef = ReadAVDefinition(avIniReader, avDef.NextId);
                            }

                            // If the chain added no files, UpdateDatFiles falls back to the
                            // def.Current entry.
                            UpdateDatFiles(avIniReader, defUrl);
                        }
                    }
                    // Cleared after the using block has disposed the downloader, so a later
                    // StopDownload finds null and does nothing.
                    DefsDownloader = null; 
                }
            }
            catch(Exception ex)
            {
                UpdaterUtil.Log("AVDefs Download Exception 1: ", ex);
                //Try to complete the remaining dat file download
                try
                {
                    // The retry needs the definition ini reader and base address, which exist only
                    // if the failure came after the chain began. DefList is reset so
                    // UpdateDatFiles downloads just the def.Current file.
                    if (avIniReader != null && !string.IsNullOrEmpty(defUrl))
                    {
                        DefList = new List<string>();                        
                        using (DefsDownloader = new AVDefsDownloader())
                        {
                            UpdateDatFiles(avIniReader, defUrl);
                        }
                    }
                    else
                    {
                        CommonUtil.ResponseToPipeRequest(SMConstants.AVDefsFailedMessage);
                        return false;
                    }
                }
                catch (Exception ex1)
                {
                    UpdaterUtil.Log("AVDefs Download Second Try Exception : ", ex1);
                    CommonUtil.ResponseToPipeRequest(SMConstants.AVDefsFailedMessage);
                    return false;
                }
            }

            // Also reached when versions matched or the index file was absent, so the update time
            // is recorded even when nothing was downloaded.
            UpdateAVUpdateStatus(SMConstants.AVDefsMessage);
            return true;
        }
     
        /// <summary>
        /// Checks for new defs dat.
        /// </summary>
        private void UpdateDatFiles(IniFileReader avIniReader, string downloadPath)
        {
            // An empty list means the chain produced nothing, so the single def.Current file is
            // downloaded instead.
            if (DefList.Count <= 0)
            {
                var avDef = ReadAVDefinition(avIniReader, "Current");
                if (!DownloadAVDefs(avDef, downloadPath))
                {
                    throw new IOException("AVDefs file not downloaded: " + avDef.Name);
                }
            }

            if (DefList.Count > 0)
            {
                // Uses the downloader that both callers place in DefsDownloader inside a using
                // block just before calling here.
                DefsDownloader.UpdateDatFiles(DefList.ToArray());

                try
                {
                    // Files are deleted only after the engine has received them. A failed delete
                    // is logged and skips the remaining deletes, but the update still counts as
                    // done.
                    foreach (string datFilePath in DefList)
                    {
                        CommonUtil.DeleteFile(datFilePath);
                    }
                }
                catch (Exception ex)
                {
                    UpdaterUtil.Log("UpdateDatFiles Exception : ", ex);
                }
            }
        }

        private void UpdateAVUpdateStatus(string message)
        {
            try
            {
                // One tick-count string is used both for the settings value and for the history
                // record.
                var currentTime = Utils.DateTimeNow.Ticks.ToString();
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.AVDefsUpdateTime, currentTime, true);
                // The history record carries DefList.Count, the number of files added in this
                // object's latest download run.
                UserDBController.Instance.InsertHistory(ControllerConstants.SystemShieldToolId, global::talnenia.Resources.Resources.Resources.History_Template_AVDefs_updated, DefList.Count.ToString(), global::talnenia.Resources.Resources.Resources.Update, currentTime, global::talnenia.Resources.Resources.Resources.Update);
                CommonUtil.ResponseToPipeRequest(message);
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("UpdateAVUpdateStatus Exception : ", ex);
            }
        }

        private bool DownloadAVDefs(AVDefinition avDef, string downloadPath)
        {
            var localFilePath = Path.Combine(SystemShieldConstants.DefsFolder, avDef.Name);
            // The path is recorded before the download, so it stays in DefList even when the
            // download fails.
            DefList.Add(localFilePath);
            // The remote address is the base from UpdateDefs plus the file name; the ini's size
            // and SHA-256 are passed along with it.
            return UpdaterUtil.DownloadAndValidateFile(downloadPath + avDef.Name, localFilePath,  avDef.Size, avDef.SHA256);
        }

        private AVDefinition ReadAVDefinition(IniFileReader avIniReader, string defVersion)
        {
            try
            {
                var avDef = new AVDefinition();
                // For example, version "Current" gives section and key prefix "def.Current".
                var currDefId = AV_DEF + defVersion;

                avDef.Name = avIniReader.GetEntryValue(currDefId, currDefId + ".name");
                if (string.IsNullOrEmpty(avDef.Name))
                {
                    // An empty name marks the end of the chain.
                    return null; // end of defs
                }

                avDef.NextId = avIniReader.GetEntryValue(currDefId, currDefId + ".nextId");
                avDef.SHA256 = avIniReader.GetEntryValue(currDefId, currDefId + ".SHA256");

                var defSizeStr = avIniReader.GetEntryValue(currDefId, currDefId + ".size");
                // Size keeps its default when the key is absent. A non-numeric value throws, is
                // logged, and returns null, which ends the chain.
                if (!string.IsNullOrEmpty(defSizeStr))
                {
                    avDef.Size = long.Parse(defSizeStr);
                }

                return avDef;
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("ReadAVDefinition Exception : ", ex);
            }

            return null;
        }

        public void StopDownload()
        {
            if (DefsDownloader != null)
            {
                DefsDownloader.Dispose();
            }
        }
        /// <summary>
        /// Returns true only when the MSI was downloaded and msiexec exited with 0. Success writes
        /// the status record and sends AVInstalled; any other outcome sends AVInstallFailed.
        /// </summary>
        public bool InstallAVEngine()
        {            
            var BIsSuccess = false;
            string message = SMConstants.AVInstallFailed;
            try
            {
                var avEngineFile = Path.Combine(SystemShieldConstants.DefsFolder, SystemShieldConstants.AVEngineMSI);
                if (DownloadAVEngine(avEngineFile))
                {
                    var reinstallAll = "";
                    try
                    {
                        // If the engine DLL is already in its fixed install folder, REINSTALL=ALL
                        // with mode vomus is appended, so msiexec reinstalls every feature of the
                        // existing product.
                        if (Directory.Exists(@"C:\Program Files (x86)\Common Files\Commtouch\AntiVirus5") &&
                            File.Exists(@"C:\Program Files (x86)\Common Files\Commtouch\AntiVirus5\vseapi.dll"))
                        {
                            reinstallAll = " REINSTALL=ALL REINSTALLMODE=vomus";
                        }
                    }
                    catch(Exception ex)
                    {
                        UpdaterUtil.Log("InstallAVEngine reinstallAll Exception : ", ex);
                    }

                    // The engine is registered before the MSI is deleted, because reading the
                    // product code opens that MSI file.
                    if (CommonUtil.ExecuteProcess(SystemShieldConstants.MSIExec, SystemShieldConstants.AVEngineInstallCommandLine + reinstallAll, true, 10) == 0)
                    {
                        RegisterAVEngine();
                        CommonUtil.DeleteFile(avEngineFile);
                        BIsSuccess = true;
                        message = SMConstants.AVInstalled;
                        ProductBugReport.CreateBugReport(new Exception("SSInstalled"), "SSInstalled", "SSInstall", true);
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("InstallAVEngine Exception : ", ex);
            }

            UpdaterUtil.Log("InstallAVEngine Status: " + message);
            if (BIsSuccess)
            {
                UpdateAVUpdateStatus(message);
            }
            else
            {
                CommonUtil.ResponseToPipeRequest(message);
            }
            return BIsSuccess;
        }

        /// <summary>
        /// Reads the AVEngineGuid value that RegisterAVEngine stored under the fixed product guid.
        /// It then runs msiexec quietly with /x on that code and writes a verbose log to the temp
        /// log folder. Returns true only when msiexec exits with 0.
        /// </summary>
        public bool UnInstallAVEngine()
        {
            var BIsSuccess = false;
            try
            {
                using (RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    const string uninstallStr = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
                    using (var uninstallSubkey = Registry.LocalMachine.OpenSubKey(uninstallStr, true))
                    {
                        if (uninstallSubkey != null)
                        {
                            var guidKey = string.Format("{0}\\{1}\\", uninstallStr, Common.CommonConstants.SystemShieldGuid);
                            var productKey = Registry.LocalMachine.OpenSubKey(guidKey, true);

                            if (productKey != null)
                            {
                                var avguId = productKey.GetValue("AVEngineGuid")?.ToString();
                                if (!string.IsNullOrEmpty(avguId))
                                {
                                    var avLogFile = Path.Combine(TalneniaFolderPaths.TempLogFolderPath, "AVEngineUnisntLog.txt");
                                    var avLogParam = string.Format("/q /l*v \"{0}\" /x{1}", avLogFile, avguId);
                                    if (CommonUtil.ExecuteProcess(SystemShieldConstants.MSIExec, avLogParam, true, 10) == 0)
                                    {
                                        // After a successful uninstall, the registry entry and the
                                        // cached MSI are both removed.
                                        UnRegisterAVEngine();
                                        CommonUtil.DeleteFile(Path.Combine(SystemShieldConstants.DefsFolder, SystemShieldConstants.AVEngineMSI));
                                        BIsSuccess = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("UnInstallAVEngine Exception : ", ex);
            } 
            return BIsSuccess;
        }

        /// <summary>
        /// The x64 or x86 MSI is chosen by process bitness. Success is judged only by the file
        /// existing afterwards, not by the download call's result.
        /// </summary>
        public bool DownloadAVEngine(string avEngineFile)
        {
            try
            {
                if (!Directory.Exists(SystemShieldConstants.DefsFolder))
                {
                    Directory.CreateDirectory(SystemShieldConstants.DefsFolder);
                }

                var AVEngineUrl = "";
                if (Environment.Is64BitProcess)
                {
                    AVEngineUrl = Path.Combine(BackendConstants.AVEngineURL, SystemShieldConstants.AVEnginex64MSI);
                }
                else
                {
                    AVEngineUrl = Path.Combine(BackendConstants.AVEngineURL, SystemShieldConstants.AVEnginex86MSI);
                }

                UpdaterUtil.DownloadFile(AVEngineUrl, avEngineFile);

                if (File.Exists(avEngineFile))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("DownloadAVEngine Exception : ", ex);
            }
            return false;
        }

        /// <summary>
        /// Opens the downloaded MSI with installer UI suppressed and reads its ProductCode
        /// property. An exception leaves the result empty, and RegisterAVEngine then returns
        /// without writing anything.
        /// </summary>
        private string GetAVEngineProductCode()
        {
            var avEngineFile = Path.Combine(SystemShieldConstants.DefsFolder, SystemShieldConstants.AVEngineMSI);
            MsiHandle hDb = null;
            var productCode = string.Empty;
            try
            {
                // Setting the UI level to none before opening the package keeps any installer
                // dialog from appearing.
                NativeMethods.MsiSetInternalUI((uint)InstallUILevels.InstallUILevelNone, IntPtr.Zero);
                NativeMethods.MsiOpenPackageW(avEngineFile, out hDb);

                if (hDb != null)
                {
                    using (hDb)
                    {
                        // A nonzero return is an installer error code; it is only logged.
                        if (NativeMethods.MsiGetProductProperty(hDb, "ProductCode", out productCode) != 0u)
                        {
                            UpdaterUtil.Log("InstallAVEngine Product Code couldn't be foune");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("InstallAVEngine GetProductCode Exception : ", ex);
            }
            finally
            {
                if (hDb != null)
                {
                    NativeMethods.MsiCloseHandle(hDb.DangerousGetHandle());
                }
            }
            return productCode;
        }

        /// <summary>
        /// Copies the installed engine's UninstallString into an uninstall entry under the fixed
        /// product guid. It also writes display name, version, SystemComponent=1 (which hides the
        /// entry from the installed programs list) and the engine's product code as AVEngineGuid.
        /// </summary>
        private void RegisterAVEngine()
        {
            try
            {
                var productCode = GetAVEngineProductCode();
                if (string.IsNullOrEmpty(productCode))
                {
                    return;
                }

                using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    const string uninstallStr = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
                    var productCodePath = uninstallStr + productCode;
                    // Returns quietly when the engine has no uninstall entry or that entry lacks
                    // an UninstallString.
                    using (var productCodeRegistry = localMachine.OpenSubKey(productCodePath, false))
                    {
                        if (productCodeRegistry == null)
                            return;

                        var uninstallString = productCodeRegistry.GetValue("UninstallString")?.ToString();
                        if (string.IsNullOrEmpty(uninstallString))
                            return;

                        using (var uninstallSubkey = Registry.LocalMachine.OpenSubKey(uninstallStr, true))
                        {                            
                            if (uninstallSubkey != null)
                            {
                                using (var parentSubkey = uninstallSubkey?.CreateSubKey(Common.CommonConstants.SystemShieldGuid))
                                {
                                    var appVersion = EntitlementController.ProductVersion;
                                    parentSubkey?.SetValue("SystemComponent", 1);
                                    parentSubkey?.SetValue("DisplayName", EntitlementController.GetProductName());
                                    parentSubkey?.SetValue("Version", appVersion);
                                    parentSubkey?.SetValue("UninstallString", uninstallString);
                                    parentSubkey?.SetValue("AVEngineGuid", productCode);
                                    var displayVersion = "";
                                    if (!string.IsNullOrEmpty(appVersion) && appVersion.IndexOf('.') > 0)
                                    {
                                        displayVersion = appVersion.Substring(0, appVersion.LastIndexOf('.'));
                                    }
                                    parentSubkey?.SetValue("DisplayVersion", displayVersion);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("InstallAVEngine RegisterAVEngine Exception : ", ex);
            }
        }

        /// <summary>
        /// Deletes the whole entry under the fixed product guid, but only when that key can be
        /// opened.
        /// </summary>
        private void UnRegisterAVEngine()
        {
            try
            {
                using (RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    const string uninstallStr = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
                    using (var uninstallSubkey = Registry.LocalMachine.OpenSubKey(uninstallStr, true))
                    {
                        if (uninstallSubkey != null)
                        {
                            var guidKeyString = string.Format("{0}\\{1}\\", uninstallStr, Common.CommonConstants.SystemShieldGuid);
                            var productKey = Registry.LocalMachine.OpenSubKey(guidKeyString, true);
                            if (productKey != null)
                            {
                                uninstallSubkey?.DeleteSubKeyTree(Common.CommonConstants.SystemShieldGuid);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("UnInstallAVEngine UnRegisterAVEngine Exception : ", ex);
            }
        }
        /// <summary>
        /// Disposing stops a download by disposing whichever downloader DefsDownloader currently
        /// holds.
        /// </summary>
        public void Dispose()
        {
            StopDownload();
        }
        #endregion
    }

    /// <summary>
    /// Interaction logic for GearShort20x20px.xaml
    /// </summary>
    public partial class GearShort20x20px : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// InitializeComponent loads the control's XAML markup.
        /// </summary>
        public GearShort20x20px()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // InitializeComponent loads the window's XAML markup.
            InitializeComponent();
        }
 
    }
}
