/*
 * Builds an error report and posts it as JSON to the bug report URL, but only while
 * EntitlementController.SendBugReport is true. Trimmed exception text, build, culture, user and OS
 * details go into a HeaderInfo, which is combined with the encrypted product info and the call
 * stack in a ProductBugModel. The OS name comes from a WMI query and falls back to registry
 * values. Exceptions raised while the report is built or posted are caught and dropped.
 */
namespace talnenia.Controller
{
    using talnenia.Common;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Management;

    public static class ProductBugReport
    {
        private static Dictionary<string, int> bugCounts = new Dictionary<string, int>();

        /// <summary>
        /// With an exception, its stack trace becomes the bug body and its message fills the
        /// header's CallstackCRC field. With no exception, the message argument moves into the bug
        /// body and ExceptionMessage is sent empty.
        /// </summary>
        public static void CreateBugReport(Exception ex, string message, string exceptionClass, bool isSilent)
        {
            if (EntitlementController.SendBugReport)
            {
                try
                {
                    string callStack = "";
                    string hashableString = "";
                    if (ex != null)
                    {
                        callStack = ex.StackTrace;
                        hashableString = ex.Message;
                        // 0x1fe is 510, so a 600-character message is cut to its first 510
                        // characters, and the class name and message get the same cap.
                        if (!string.IsNullOrEmpty(hashableString) && (hashableString.Length > 0x1fe))
                        {
                            hashableString = hashableString.Substring(0, 510);
                        }
                        // The exception source is appended to the caller's class name after a
                        // separator from the string table, before the length cap is applied.
                        exceptionClass = exceptionClass + SMCommon.StringTable.Get(0x3106) + ex.Source;
                        if (!string.IsNullOrEmpty(exceptionClass) && (exceptionClass.Length > 0x1fe))
                        {
                            exceptionClass = exceptionClass.Substring(0, 510);
                        }
                    }
                    else
                    {
                        callStack = message;
                        message = "";
                    }
                    if (!string.IsNullOrEmpty(message) && (message.Length > 0x1fe))
                    {
                        message = message.Substring(0, 510);
                    }
                    ProductBugModel model = new ProductBugModel();
                    ProductInfo info = new ProductInfo();
                    // Product info is serialized and then passed through Utils.EncryptString,
                    // while the header is sent as unencrypted JSON.
                    string json = Utils.EncryptString(JsonConvert.SerializeObject(info));
                    string headerInfo = JsonConvert.SerializeObject(new HeaderInfo {
                        Build = Utils.GetCurrentProductVersion(), 
                        CallstackCRC = hashableString, 
                        ExceptionMessage = message, 
                        ExceptionClass = exceptionClass, 
                        Language = CultureInfo.CurrentUICulture.ToString(), 
                        OS = GetOSName(), 
                        Silent = isSilent, 
                        UserName = Environment.UserName
                    });
                    model.ProductInfo = json;
                    model.HeaderInfo = headerInfo;
                    model.BugInfo = callStack;
                    string report = JsonConvert.SerializeObject(model);
                    Utils.PostToURL(BackendConstants.BugReport_URL, report, SMCommon.StringTable.Get(0x2846));
                }
                catch
                {
                }
            }
        }

        private static string GetOSName()
        {
            string osName = string.Empty;
            try
            {
                // Only the first result's property is read. No results, a null value or an
                // exception all leave osName empty and lead to the registry fallback.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(SMCommon.StringTable.Get(0x3110)))
                {
                    object caption = searcher.Get().OfType<ManagementObject>().Select<ManagementObject, object>(managementObject => managementObject.GetPropertyValue(SMCommon.StringTable.Get(0x3830))).FirstOrDefault<object>();
                    if (caption != null)
                    {
                        osName = caption.ToString();
                    }
                }
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(osName))
            {
                osName = GetOSNameFromRegistry();
            }
            return osName;
        }

        /// <summary>
        /// Returns an empty string when the key is missing or the read throws, including a failed
        /// cast when the value is not a string.
        /// </summary>
        private static string HKLM_GetString(string path, string key)
        {
            try
            {
                RegistryKey subKey = Registry.LocalMachine.OpenSubKey(path);
                if (subKey == null)
                {
                    return "";
                }
                return (string) subKey.GetValue(key);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reads two values from the same key. A non-empty product name gets a prefix unless it
        /// already starts with a given text, and a non-empty service pack is appended after a
        /// separator.
        /// </summary>
        private static string GetOSNameFromRegistry()
        {
            string productName = HKLM_GetString(SMCommon.StringTable.Get(0x315a), SMCommon.StringTable.Get(0x303c));
            string servicePack = HKLM_GetString(SMCommon.StringTable.Get(0x315a), SMCommon.StringTable.Get(0x31b6));
            if (productName != "")
            {
                return ((productName.StartsWith(SMCommon.StringTable.Get(0x31ce)) ? "" : SMCommon.StringTable.Get(0x31e4)) + productName + ((servicePack != "") ? (SMCommon.StringTable.Get(0x230c) + servicePack) : ""));
            }
            return "";
        }
    }
}
