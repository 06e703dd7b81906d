namespace talnenia.Controller
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using talnenia.Common;
    using talnenia.Controller.RequestHub;
    using talnenia.Controller.SQLite;
    using talnenia.EntitlementDefinitions;
    using talnenia.Resources;

    /// <summary>
    /// Helpers of the controller: dates kept as ticks, files, back end requests, machine identity.
    /// </summary>
    public static class Utils
    {
        private const string TrialStartPeriodKey = "TrialStartPeriod";
        private const string ToasterNextStartKey = "ToasterNextStart";
        private static readonly string[] ByteUnits = { "KB", "MB", "GB", "TB", "PB", "EB" };

        #region Dates

        public static DateTime DateTimeNow => DateTime.Now;

        /// <summary>
        /// Converts a ticks string to a date; DateTime.MinValue when it is no number.
        /// </summary>
        public static DateTime ConvertToDate(string ticks)
        {
            long value;
            if (long.TryParse(ticks, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value >= 0 && value <= DateTime.MaxValue.Ticks)
            {
                return new DateTime(value);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Short date of a ticks string (or of a "yyyyMMdd" date); empty when it is neither.
        /// </summary>
        public static string GetDateString(string ticks)
        {
            DateTime date;
            if (ticks != null && ticks.Length == 8 && DateTime.TryParseExact(ticks, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date.ToString("d", Controller.DateTimeFormat);
            }
            date = ConvertToDate(ticks);
            return date == DateTime.MinValue ? string.Empty : date.ToString("d", Controller.DateTimeFormat);
        }

        public static string GetDateAndTimeString(string ticks)
        {
            DateTime date = ConvertToDate(ticks);
            return date == DateTime.MinValue ? string.Empty : date.ToString("g", Controller.DateTimeFormat);
        }

        /// <summary>
        /// True when the date lies less than the given number of days before now.
        /// </summary>
        public static bool IsDateWithinRange(DateTime date, int days)
        {
            TimeSpan age = DateTimeNow - date;
            return age.Ticks >= 0 && age.TotalDays < days;
        }

        /// <summary>
        /// Same for a date stored as ticks under a key of the user settings table.
        /// </summary>
        public static bool IsDateWithinRange(string key, int days)
        {
            return IsDateWithinRange(ConvertToDate(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, key)), days);
        }

        public static void SaveTrialStartPeriod()
        {
            Settings.AppData.SetProperty(DateTimeNow.Ticks.ToString(CultureInfo.InvariantCulture), TrialStartPeriodKey);
        }

        public static string GetSavedTrialStartPeriod()
        {
            return Settings.AppData.GetProperty(TrialStartPeriodKey, string.Empty);
        }

        /// <summary>
        /// True when the toaster may show now; it may then show again after the given minutes.
        /// </summary>
        public static bool ToasterNextStart(int minutes)
        {
            if (DateTimeNow < ConvertToDate(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ToasterNextStartKey)))
            {
                return false;
            }
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ToasterNextStartKey,
                DateTimeNow.AddMinutes(minutes).Ticks.ToString(CultureInfo.InvariantCulture), true);
            return true;
        }

        /// <summary>
        /// Hides a dashboard tool for the given hours (credit: the repair credit version of the setting).
        /// </summary>
        public static void HideTool(int toolId, int hours, bool credit)
        {
            string key = (credit ? Settings.UserData.CreditHideToolExpiryDate : Settings.UserData.HideToolExpiryDate) + "_" + toolId;
            Settings.UserData.SetProperty(DateTimeNow.AddHours(hours).Ticks.ToString(CultureInfo.InvariantCulture), key);
        }

        #endregion

        #region Formatting

        /// <summary>
        /// Byte count as "123 bytes", "1.17 KB", "12.3 MB", "123 GB" (three digits, cut); empty for none.
        /// </summary>
        public static string FormatBytes(this long size)
        {
            if (size <= 0)
            {
                return string.Empty;
            }
            CultureInfo culture = ResourceUtil.BytesCulture;
            if (size < 1024)
            {
                return size.ToString(culture) + " bytes";
            }
            double value = size;
            int unit = -1;
            while (value >= 1024 && unit < ByteUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            int decimals = value < 10 ? 2 : value < 100 ? 1 : 0;
            double factor = Math.Pow(10, decimals);
            value = Math.Floor(value * factor) / factor;
            return value.ToString("F" + decimals, culture) + " " + ByteUnits[unit];
        }

        public static string FormatBytes(this long? size)
        {
            return size.HasValue ? FormatBytes(size.Value) : string.Empty;
        }

        #endregion

        #region Files

        public static string ReadJSONFromFile(string fileName)
        {
            return File.Exists(fileName) ? File.ReadAllText(fileName) : null;
        }

        public static void SaveJSONToFile(string fileName, object data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, data is string ? (string)data : JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        #endregion

        #region Back end

        public static string EncryptString(string text)
        {
            return LockBoxFactoryV3.EncodeString(text);
        }

        /// <summary>
        /// Posts the data and returns the answer; empty when the post fails.
        /// </summary>
        public static string PostToURL(string url, string data, string contentType)
        {
            return CommLayer.PostRequest(url, data, contentType);
        }

        /// <summary>
        /// The request the back end's content services answer to.
        /// </summary>
        public static string GetRequest(ServiceType service, ToasterType type = ToasterType.TOASTER)
        {
            return JsonConvert.SerializeObject(new
            {
                service = service.ToString(),
                type = type.ToString(),
                ePID = EntitlementController.ProductId,
                ecom = EntitlementController.ECommId,
                serial = EntitlementController.SerialNumber,
                pversion = GetCurrentProductVersion(),
                lang = CultureManager.UICulture.Name,
                mac = GetMACAddress()
            });
        }

        public static string GetToasterContent()
        {
            return PostToURL(BackendConstants.Hints_Toaster_URL, GetRequest(ServiceType.Toaster), ControllerConstants.PostUrlRequest);
        }

        public static string GetHintsContent(ToasterType type)
        {
            return PostToURL(BackendConstants.Hints_Toaster_URL, GetRequest(ServiceType.Hints, type), ControllerConstants.PostUrlRequest);
        }

        #endregion

        #region Machine and processes

        public static string GetCurrentProductVersion()
        {
            return CommonUtil.GetCurrentProductVersion();
        }

        public static string GetMACAddress()
        {
            try
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string GetMachineId()
        {
            return CommonUtil.DB.MachineGUID;
        }

        public static string GetTimeZone()
        {
            return TimeZoneInfo.Local.Id;
        }

        public static void StartBrowserProcess(string url)
        {
            CommonUtil.StartBrowserProcess(url, WebBrowsers.Default);
        }

        public static int ExecuteDelayed(string executable, int seconds)
        {
            return CommonUtil.ExecuteDelayed(executable, seconds);
        }

        #endregion

        /// <summary>
        /// Hardware and system description sent with telemetry (WMI).
        /// </summary>
        public static class SystemInfo
        {
            public static string GetOSInfo() => Query("Win32_OperatingSystem", "Caption", "OSArchitecture", "Version");
            public static string GetVideoInfo() => Query("Win32_VideoController", "Name", "AdapterRAM");
            public static string GetDiskInfo() => Query("Win32_DiskDrive", "Model", "Size");
            public static string GetWEIInfo() => Query("Win32_WinSAT", "WinSPRLevel");
            public static string GetBIOSInfo() => Query("Win32_BIOS", "Manufacturer", "SMBIOSBIOSVersion");
            public static string GetCPUInfo() => Query("Win32_Processor", "Name", "NumberOfCores");

            private static string Query(string wmiClass, params string[] properties)
            {
                try
                {
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + string.Join(",", properties) + " FROM " + wmiClass))
                    {
                        JArray items = new JArray();
                        foreach (ManagementBaseObject item in searcher.Get())
                        {
                            JObject entry = new JObject();
                            foreach (string property in properties)
                            {
                                entry[property] = Convert.ToString(item[property], CultureInfo.InvariantCulture);
                            }
                            items.Add(entry);
                        }
                        return items.ToString(Formatting.None);
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Kinds of content the back end's hints service sends.
    /// </summary>
    public enum ToasterType
    {
        TOASTER,
        TIP
    }
}

namespace talnenia.Controller.RequestHub
{
    /// <summary>
    /// Content services of the back end.
    /// </summary>
    public enum ServiceType
    {
        Toaster,
        Hints
    }
}
