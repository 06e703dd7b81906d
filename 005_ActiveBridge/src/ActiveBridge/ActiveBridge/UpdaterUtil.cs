/*
 * Static helpers for fetching and checking update files, plus small file and logging tasks.
 * DownloadFile deletes the target and hands off to DownloadClientFile, which retries a WebClient
 * transfer. DownloadAndValidateFile wraps that in a second retry loop controlled by ValidateFile's
 * size and SHA-256 check. IsNewVersionAvailable compares the installed executable's product
 * version with the entitled version. Most methods swallow exceptions and report failure as false.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Net.Cache;
using Microsoft.Win32;
using System.Reflection;

using talnenia.Resources.Resources;
using talnenia.Common;
using talnenia.Controller;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace MELBETIX.ActiveBridge
{
    public static class UpdaterUtil
    {
        #region Constants 
        #endregion


        #region Methods

        /// <summary>
        /// Downloads the updater app file from the same folder as updateUrl, then the file at
        /// updateUrl itself. The result reflects only the second download, and an exception or an
        /// empty URL gives false.
        /// </summary>
        public static bool DownloadUpdate(string updateUrl)
        {
            String updaterFile = Path.Combine(AppProperties.Instance.SmartUpdaterFolder, SmartUpdaterConstants.talneniaUpdaterFile);

            String updaterAppFile = Path.Combine(AppProperties.Instance.SmartUpdaterFolder, SmartUpdaterConstants.talneniaUpdaterAppFile);

            if (!String.IsNullOrEmpty(updateUrl))
            {
                // Keeps everything up to and including the last '/' and appends the file name. For
                // example, "a/b/u.ini" becomes "a/b/" plus the name, and Path.Combine adds no
                // separator because the base already ends in '/'.
                string updaterAppUrl = Path.Combine(updateUrl.Substring(0, updateUrl.LastIndexOf('/') + 1), SmartUpdaterConstants.talneniaUpdaterAppFile);

                try
                {
                    //save both files
                    DownloadFile(updaterAppUrl, updaterAppFile);

                    return DownloadFile(updateUrl, updaterFile);
                }
                catch
                {

                }
            }
            return false;
        }

        public static bool DownloadFile(string updateUrl, string updaterFile)
        {
            if (!String.IsNullOrEmpty(updateUrl))
            {
                // The old file is removed first, so a failed download leaves no previous copy at
                // this path.
                CommonUtil.DeleteFile(updaterFile);

                return DownloadClientFile(updateUrl, updaterFile);
            }
            return false;
        }


        /// <summary>
        /// Returns true when the file at updaterFile already matches, or once a download matches.
        /// It allows up to three download rounds, and each round may itself try the transfer three
        /// times. The counter uses 10 as a success value that also ends the loop; a valid file sets
        /// 10 before the loop, so nothing is fetched.
        /// </summary>
        public static bool DownloadAndValidateFile(string updateUrl, string updaterFile, long size, string iniSHA256)
        {
            int isDownloaded = 0;
            try
            {
                if (ValidateFile(updaterFile, size, iniSHA256))
                {
                    isDownloaded = 10;
                }

                while (isDownloaded < 3)
                {
                    isDownloaded++;
                    if (DownloadFile(updateUrl, updaterFile))
                    {
                        if (ValidateFile(updaterFile, size, iniSHA256))
                        {
                            isDownloaded = 10;
                        }
                    }
                }
            }
            catch { }

            return isDownloaded == 10;
        }

        /// <summary>
        /// Accepts the file only when its length equals size and its SHA-256 matches iniSHA256,
        /// ignoring case. The hash is written as uppercase hex without dashes; for example, hash
        /// bytes AB 01 give "AB-01" and then "AB01". An existing file that fails either check is
        /// deleted, and a missing file just returns false.
        /// </summary>
        public static bool ValidateFile(string updaterFile, long size, string iniSHA256)
        {
            bool validDownload = false;
            try
            {
                if (File.Exists(updaterFile))
                {
                    FileInfo fi = new FileInfo(updaterFile);
                    if (fi.Length == size)
                    {
                        SHA256 sha256 = SHA256.Create();
                        FileStream fileStream = new FileStream(updaterFile, FileMode.Open);
                        fileStream.Position = 0;
                        var fileSha256 = BitConverter.ToString(sha256.ComputeHash(fileStream)).Replace("-", string.Empty);
                        if (fileSha256.Equals(iniSHA256, StringComparison.OrdinalIgnoreCase))
                        {
                            validDownload = true;
                        }
                        fileStream.Close();
                    }

                    if (!validDownload)
                    {
                        CommonUtil.DeleteFile(updaterFile);
                    }
                }
            }
            catch { }

            return validDownload;
        }

        /// <summary>
        /// Tries the transfer up to three times with the same WebClient and logs each failure. The
        /// value 10 marks success and ends the loop.
        /// </summary>
        private static bool DownloadClientFile(string URL, string updaterFile)
        {
            WebClient wc = new WebClient();
            int isDownloaded = 0;
            while (isDownloaded < 3)
            {
                try
                {
                    wc.DownloadFile(URL, updaterFile);
                    isDownloaded = 10;
                }
                catch (Exception ex) 
                { 
                    isDownloaded++;
                    Log("UpdaterUtil DownloadClientFile Failed: " + updaterFile + " : " + ex.ToString(), 0);
                }
            }
            wc.Dispose();

            return isDownloaded == 10;
        }

        public static void CopyFile(string source, string destination, string fileName)
        {
            source = Path.Combine(source, fileName);
            destination = Path.Combine(destination, fileName);

            // Deleting first lets File.Copy, which does not overwrite, succeed when the
            // destination already exists. Copy errors are ignored.
            CommonUtil.DeleteFile(destination);
            try
            {
                File.Copy(source, destination);
            }
            catch { }
        }
        #endregion

        #region Logging Message to database

        static object m_LockObject = new Object();

        /// <summary>
        /// Forwards only the message to CommonUtil.Log. Category and priority are not used, and the
        /// result is always 0.
        /// </summary>
        public static int Log(string message, int category = 0, int priority = 0)
        {
            CommonUtil.Log(message);
            return 0;
        }

        public static int Log(string message, Exception ex, int category = 0, int priority = 0)
        {
            return UpdaterUtil.Log(message + " : " + ex.ToString(), category, priority);
        }

        public static void RemoveReadOnlyAttribute(string file)
        {
            try
            {
                FileAttributes attributes = File.GetAttributes(file);
                // Clears only the read-only bit and keeps every other attribute. Errors such as a
                // missing file are ignored.
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    attributes = attributes & ~FileAttributes.ReadOnly;
                    File.SetAttributes(file, attributes);
                }
            }
            catch { }
        }

        /// <summary>
        /// True only when the entitled version is greater than the installed executable's product
        /// version; for example, entitled 2.1.0 against installed 2.0.5 gives a positive CompareTo.
        /// A missing executable or an empty version leaves verCompare at 0. An unparsable version
        /// throws into the catch. Both cases give false.
        /// </summary>
        public static bool IsNewVersionAvailable()
        {
            string exeVersion = "";
            try
            {
                int verCompare = 0;

                string installLocation = CommonUtil.GetUninstallRegistryValue(AppProperties.Instance.UninstallRegPath, "InstallLocation");
                if (string.IsNullOrEmpty(installLocation))
                {
                    installLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }

                string appEXE = Path.Combine(installLocation, AppProperties.Instance.ExecutableName);
                if (File.Exists(appEXE))
                {
                    exeVersion = FileVersionInfo.GetVersionInfo(appEXE).ProductVersion;

                    if (!string.IsNullOrEmpty(exeVersion) && !string.IsNullOrEmpty(EntitlementController.ProductVersion))
                    {
                        System.Version exeVer = new System.Version(exeVersion);
                        System.Version entVer = new System.Version(EntitlementController.ProductVersion);

                        verCompare = entVer.CompareTo(exeVer);
                    }
                    else
                    {
                        Log("IsNewVersion Empty Info - ExeVersion: " + exeVersion + ", EntVersion: " + EntitlementController.ProductVersion);
                    }
                }

                return verCompare > 0;
            }
           
            catch (Exception ex) {
                Log("IsNewVersion Exception: ExeVersion: " + exeVersion + ", EntVersion: " + EntitlementController.ProductVersion, ex);
            }

            return false;
        }

        #endregion
    }
}
