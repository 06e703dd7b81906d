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
                        if (!string.IsNullOrEmpty(hashableString) && (hashableString.Length > 0x1fe))
                        {
                            hashableString = hashableString.Substring(0, 510);
                        }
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
                    string json = Utils.EncryptString(JsonConvert.SerializeObject(info));
                    string str5 = JsonConvert.SerializeObject(new HeaderInfo {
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
                    model.HeaderInfo = str5;
                    model.BugInfo = callStack;
                    string str6 = JsonConvert.SerializeObject(model);
                    Utils.PostToURL(BackendConstants.BugReport_URL, str6, SMCommon.StringTable.Get(0x2846));
                }
                catch
                {
                }
            }
        }

        private static string GetOSName()
        {
            string str = string.Empty;
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(SMCommon.StringTable.Get(0x3110)))
                {
                    object obj2 = searcher.Get().OfType<ManagementObject>().Select<ManagementObject, object>(managementObject => managementObject.GetPropertyValue(SMCommon.StringTable.Get(0x3830))).FirstOrDefault<object>();
                    if (obj2 != null)
                    {
                        str = obj2.ToString();
                    }
                }
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(str))
            {
                str = GetOSNameFromRegistry();
            }
            return str;
        }

        private static string HKLM_GetString(string path, string key)
        {
            try
            {
                RegistryKey key2 = Registry.LocalMachine.OpenSubKey(path);
                if (key2 == null)
                {
                    return "";
                }
                return (string) key2.GetValue(key);
            }
            catch
            {
                return "";
            }
        }

        private static string GetOSNameFromRegistry()
        {
            string str = HKLM_GetString(SMCommon.StringTable.Get(0x315a), SMCommon.StringTable.Get(0x303c));
            string str2 = HKLM_GetString(SMCommon.StringTable.Get(0x315a), SMCommon.StringTable.Get(0x31b6));
            if (str != "")
            {
                return ((str.StartsWith(SMCommon.StringTable.Get(0x31ce)) ? "" : SMCommon.StringTable.Get(0x31e4)) + str + ((str2 != "") ? (SMCommon.StringTable.Get(0x230c) + str2) : ""));
            }
            return "";
        }
    }
}
