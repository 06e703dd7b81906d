/*
 * Keeps a local TUD cab in step with a remote ini manifest, and uploads a local TUD zip when no
 * upload date is recorded in the registry. UpdateTUDs downloads the ini and reads the cab URL,
 * size and SHA-256 from its tuds section. It fetches the cab only when the local copy fails
 * validation. It then reads a registry value under HKLM's 32-bit view to decide whether to upload
 * and whether to set or clear that value.
 */
using System;
using System.IO;

using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Resources.Resources;
using talnenia.Controller.SQLite;
using talnenia.Controller.TUDs;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace MELBETIX.ActiveBridge
{
    public class TUDsDownloader
    {
        #region Constants
        /// <summary>
        /// Subkey under the machine hive that holds the upload-date value, read and written through
        /// the 32-bit registry view.
        /// </summary>
        string RegPath = @"Software\" + TalneniaFolderPaths.CompanyNameFolder;
        const string TUDS = "tuds";

        #endregion
        public bool UpdateTUDs()
        {
            string iniPath = Path.Combine( TUDConstants.TUDsFolderPath, TUDConstants._TUDINI);
            try
            {
                if (!Directory.Exists(TUDConstants.TUDsFolderPath))
                {
                    Directory.CreateDirectory(TUDConstants.TUDsFolderPath);
                }

                // The result is not checked. Because DownloadFile deletes the old ini first, a
                // failed fetch leaves no file and the cab step below is skipped.
                UpdaterUtil.DownloadFile(BackendConstants.TUDsIniURL,iniPath);

                if (File.Exists(iniPath))
                {
                    var tudIni = new IniFileReader(iniPath);
                    string tudsCabFileUrl = tudIni.GetEntryValue(TUDS, "TUDsFile");
                    string tudsSize = tudIni.GetEntryValue(TUDS, "Size");
                    // A missing Size stays 0, so ValidateFile only accepts an empty cab. A
                    // non-numeric Size throws and skips the cab step, but the upload step below
                    // still runs.
                    long size = 0;
                    if (!String.IsNullOrEmpty(tudsSize))
                    {
                        size = long.Parse(tudsSize);
                    }
                    string tudsSHA = tudIni.GetEntryValue(TUDS, "SHA256");

                    bool needDownload = true;
                    string cabPath = Path.Combine( TUDConstants.TUDsFolderPath, TUDConstants._TUDCAB);

                    if (File.Exists(cabPath) && UpdaterUtil.ValidateFile(cabPath, size, tudsSHA))
                    {
                        needDownload = false;
                    }

                    if (needDownload)
                    {
                        DownloadTuds(tudsCabFileUrl, cabPath, size, tudsSHA);
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("UpdateTUDs Download Exception : ", ex);
            }

            try
            {
                // An empty or null value means no upload is recorded. If posting is enabled and
                // nothing is recorded, the zip is uploaded and the current ticks are stored. If
                // posting is disabled and a date is recorded, the date is cleared, so a later
                // enable uploads again. The ticks are stored even when UploadTuds returned early
                // without posting.
                string uploadDateFromReg = GetTudsUploadDateFromReg();
                if (EntitlementController.IsTudsPostEnabled && string.IsNullOrEmpty(uploadDateFromReg))
                {
                    UploadTuds();
                    SetTudsUploadDate(Utils.DateTimeNow.Ticks.ToString());
                }
                else if (!EntitlementController.IsTudsPostEnabled && !string.IsNullOrEmpty(uploadDateFromReg))
                {
                    SetTudsUploadDate("");
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("UploadTUDs Exception : ", ex);
            }
            // Always returns true, because failures in either step are only logged.
            return true;
        }

        private void DownloadTuds(string tudsCabFileUrl, string tudsCabFile, long size, string tudsSHA)
        {
            try
            {
                // Removing the cab first makes DownloadAndValidateFile fetch it, instead of
                // accepting a copy that is already present.
                if (File.Exists(tudsCabFile))
                {
                    File.Delete(tudsCabFile);
                }

                if (UpdaterUtil.DownloadAndValidateFile(tudsCabFileUrl, tudsCabFile, size, tudsSHA))
                {
                    string epoch = Utils.DateTimeNow.Ticks.ToString();
                    // A history entry is written only after the downloaded cab passes the size and
                    // hash check.
                    UserDBController.Instance.InsertHistory(ControllerConstants.TUDsDefsToolId, Resources.History_Template_TUDs_updated, "1", Resources.Update, epoch, Resources.Update);
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("DownloadTuds Exception : ", ex);
            }
        }

        /// <summary>
        /// Posts the zip as Base64 JSON with the MAC address and sort order 1, then deletes it. A
        /// missing file or one over 3 MB (3,145,728 bytes) is skipped. Any error is swallowed
        /// before the delete, which leaves the file in place.
        /// </summary>
        private void UploadTuds()
        {
            try
            {
                string tudsFilePath = Path.Combine(TUDConstants.TUDsFolderPath,TUDConstants._TUDSIZip);
                if (!File.Exists(tudsFilePath))
                    return;

                FileInfo fi = new FileInfo(tudsFilePath);
                if (fi.Length > 3 * 1024 * 1024) // 3MB
                    return;

                TUDModel content = new TUDModel();
                byte[] tudsData = File.ReadAllBytes(tudsFilePath);
                content.Content = Convert.ToBase64String(tudsData);
                content.MACAddress = Utils.GetMACAddress();
                content.SortOrder = 1;

                string contentJsonString = JsonConvert.SerializeObject(content);
                Utils.PostToURL(BackendConstants.TUD_Upload_URL, contentJsonString, "application/json");
                CommonUtil.DeleteFile(tudsFilePath);
            }
            catch
            {

            }
        }

        private string GetTudsUploadDateFromReg()
        {
            string uploadDate = "";
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey subKey = baseKey.OpenSubKey(RegPath))
                    {
                        if (subKey != null)
                        {
                            // A missing value yields null through the null-conditional, and a
                            // missing key leaves "". The caller treats both as no upload recorded.
                            uploadDate = subKey.GetValue(ControllerConstants.TUDsUploadDate)?.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("GetTudsUploadDateFromReg Exception: ", ex);
            }
            return uploadDate;
        }

        private void SetTudsUploadDate(string uploadDate)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey subKey = baseKey.OpenSubKey(RegPath,true))
                    {
                        subKey.SetValue(ControllerConstants.TUDsUploadDate, uploadDate);
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("SetTudsUploadDate Exception: ", ex);
            }
        }
    }
}
