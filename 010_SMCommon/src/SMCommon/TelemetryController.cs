/*
 * Collects telemetry events in memory, keeps them in a JSON store file in the logs folder, and
 * uploads that store with machine details to a backend. RecordTelemetryEvent appends records to a
 * static, lazily created list, and FlushData hands that whole list to TelemetryData as one batch
 * keyed by the current time. SendTelemetryData later reloads the store from disk, adds hardware
 * and OS information, compresses and encodes the result, posts it and by default deletes the file.
 * Installer events skip the store and are posted at once.
 */
using talnenia.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.EntitlementDefinitions;
using System.Security.Cryptography;

namespace talnenia.Controller
{
    /// <summary>
    /// One event as held in memory and in the store; Description carries the free-text details
    /// passed to RecordTelemetryEvent.
    /// </summary>
    public class TelemetryRecord
    {
        private TelemetryEventTypes _type;
        private TelemetrySource _source;
        private string _description;
        private JObject _rawData;
        private TelemetryLogLevels _loglevel;
        public TelemetryEventTypes Type { get => _type; set => _type = value; }
        public TelemetrySource Source { get => _source; set => _source = value; }
        public string Description { get => _description; set => _description = value; }
        public JObject RawData { get => _rawData; set => _rawData = value; }
        public TelemetryLogLevels LogLevel { get => _loglevel; set => _loglevel = value; }
    }
    /// <summary>
    /// Store of event batches; each entry in Items maps a timestamp string to one batch.
    /// </summary>
    public class TelemetryData : BaseSettings
    {
        public TelemetryData()
        {
            // The file path is the same one SendTelemetryData checks, so both sides work on one
            // store.
            FileName = Path.Combine(AppProperties.Instance.LogsFolder, ControllerConstants.TeleFileName);
            // The mutex name is built from the store file name, so each TelemetryData instance
            // over this file gets the same name.
            CreateMutex("IEGBID.talnenia.TelemetryRecordManager." + ControllerConstants.TeleFileName);
            Items = ReadData();
        }

        public void Add(List<TelemetryRecord> data)
        {
            // Example: a batch added at some moment is keyed by that moment's
            // DateTimeNow.ToString() text.
            String timeStamp = Utils.DateTimeNow.ToString();
            // An empty list adds no entry.
            if (data.Count > 0)
                SetProperty(data, timeStamp);
        }
        public bool Remove(String timeStamp)
        {
            bool result = Items.Remove(timeStamp);
            // The file is rewritten only when a key was actually removed.
            if (result)
            {
                //Update the list in file.
                SaveData(Items);
            }
            return result;
        }
        public int Count { get { return Items.Count; } }
        /// <summary>
        /// Maps a position to its key through ElementAt and uses the key overload, so a successful
        /// removal also saves the file; a position at or past Count returns false.
        /// </summary>
        public bool Remove(int index)
        {
            if (index < Items.Count)
            {
                KeyValuePair<string, object> kv = Items.ElementAt(index);
                return Remove(kv.Key);
            }
            return false;
        }
        /// <summary>
        /// Clears only the in-memory entries; unlike Remove it does not call SaveData.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }
        public JObject ToJSON()
        {
            // Rereads the file first, so the JSON reflects what is on disk rather than unsaved
            // in-memory changes.
            Items = ReadData();
            return JObject.FromObject(Items);
        }
        public void DumpDatabase(string fileName)
        {
            try
            {
                // Reloads from the file only when nothing is loaded, then writes indented JSON;
                // any failure is swallowed and leaves no dump.
                if (Items.Count == 0)
                    Items = ReadData();
                string json = JsonConvert.SerializeObject(Items, Formatting.Indented).ToString();
                System.IO.File.WriteAllText(fileName, json);
            }
            catch (Exception)
            {
            }
        }
    }
    public class TelemetryController
    {
        #region Private Properties
        /// <summary>
        /// Shared by every caller; the list is created on first access to TeleData.
        /// </summary>
        static private Lazy<List<TelemetryRecord>> TelemetryData = new Lazy<List<TelemetryRecord>>();
        static private bool _crashreportingenabled = true;
        #endregion
        #region Public Properties
        public static List<TelemetryRecord> TeleData
        {
            get { return TelemetryData.Value; }
        }
        #endregion
        /// <summary>
        /// Default constructor to intialize Telemetry data
        /// </summary>
        static TelemetryController()
        {
            // Overrides the default of true with the entitlement setting once, before any static
            // member is used.
            _crashreportingenabled = EntitlementController.IsTelemetryCrashReportingEnabled;
            return;
        }
        #region Verbose
        public static bool VerboseMode
        {
            get { return _crashreportingenabled; }
        }
        #endregion
        #region Internal methods
        /// <summary>
        /// When the flag is off, records at the Verbose level are dropped; all other levels are
        /// always appended to TeleData.
        /// </summary>
        public static void RecordTelemetryEvent(TelemetrySource source, TelemetryEventTypes type, string details, TelemetryLogLevels logLevel = TelemetryLogLevels.Basic)
        {
            // Ignore verbose content when we are in non verbose mode.
            if (!_crashreportingenabled && logLevel == TelemetryLogLevels.Verbose)
                return;
            TelemetryRecord record = new TelemetryRecord();
            record.Type = type;
            record.Source = source;
            record.Description = details;
            record.LogLevel = logLevel;
            TeleData.Add(record);
        }
        public static void BackendUninstallDecrement()
        {
        }
        #endregion
        /// <summary>
        /// Uninstalls post encrypted device details; every other installer type posts its values in
        /// the query string with an empty body.
        /// </summary>
        public static void RecordInstallerTelemetryEvent(string productVersion, string productId, string eCommId, string brandId, string serialNumber, string macAddress, InstallerType installerType, InstallerResult installerResult, string description, string previousVersion, bool ChromeOffered, bool ChromeAccepted)
        {
            if (installerType == InstallerType.Uninstall)
            {
                var deviceObject = new DeviceInfo
                {
                    SerialNumber = serialNumber,
                    MACAddress = macAddress,
                };
                // With default settings the JSON keys are SerialNumber and MACAddress, taken from
                // DeviceInfo's property names.
                string dataPart = Utils.EncryptString(JsonConvert.SerializeObject(deviceObject));
                Utils.PostToURL(BackendConstants.Uninstall_Record_URL, dataPart, "application/json");
            }
            else
            {
                // Null strings become empty values, enums are sent as their integer values, and
                // the booleans appear as True or False; for example a null productId yields
                // entitlementId= with nothing after it.
                Utils.PostToURL($"{BackendConstants.Install_Record_URL}?vendorId=eSet&entitlementId={Uri.EscapeDataString(productId ?? "")}&version={Uri.EscapeDataString(productVersion ?? "")}&ecomId={Uri.EscapeDataString(eCommId ?? "")}&installType={(int)installerType}&installResult={(int)installerResult}&description={Uri.EscapeDataString(description ?? "")}&previousVersion={Uri.EscapeDataString(previousVersion ?? "")}&chromeOffered={ChromeOffered}&chromeAccepted={ChromeAccepted}", "", "application/json");
            }
        }
        #region FlushData
        /// <summary>
        /// Each call writes the whole current TeleData list as a new batch; the list itself is not
        /// cleared here.
        /// </summary>
        public static void FlushData()
        {
            TelemetryData td = new TelemetryData();
            td.Add(TeleData);
        }
        #endregion
        #region Methods
        public static void SendTelemetryData(bool deleteDatabase = true)
        {
            try
            {
                String dbFile = Path.Combine(AppProperties.Instance.LogsFolder, ControllerConstants.TeleFileName);
                // With no store file there is nothing to send.
                if (!File.Exists(dbFile))
                {
                    return;
                }
                TelemetryData td = new TelemetryData();

                JObject telemetryJsonRecord = new JObject();

                Byte[] dbbuffer = File.ReadAllBytes(dbFile);

                // ToJSON rereads the file, so only flushed batches are sent.
                telemetryJsonRecord.Add("teleDumpData", td.ToJSON());
                telemetryJsonRecord.Add("machineId", Utils.GetMachineId());
                telemetryJsonRecord.Add("protocolVersion", BackendConstants.TelemetryProtocolVersion);
                telemetryJsonRecord.Add("osArchitecture", Utils.SystemInfo.GetOSInfo());
                telemetryJsonRecord.Add("videoCard", Utils.SystemInfo.GetVideoInfo());
                telemetryJsonRecord.Add("storage", Utils.SystemInfo.GetDiskInfo());
                telemetryJsonRecord.Add("winEvmIndex", Utils.SystemInfo.GetWEIInfo());
                telemetryJsonRecord.Add("bios", Utils.SystemInfo.GetBIOSInfo());
                telemetryJsonRecord.Add("CPU", Utils.SystemInfo.GetCPUInfo());
                // The JSON is compressed first and then encoded, in that order.
                string encryptedTelemetryData = LockBoxFactoryV3.EncodeString(StringCompressor.Compress(JsonConvert.SerializeObject(telemetryJsonRecord)));
                Utils.PostToURL(BackendConstants.Telemetry_URL, encryptedTelemetryData, "application/json");
                //DeleteDB File.
                if (deleteDatabase)
                    CommonUtil.DeleteFile(dbFile);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        internal class DeviceInfo
        {
            private string _serialNumber;
            private string _macAddress;
            public string SerialNumber { get => _serialNumber; set => _serialNumber = value; }
            public string MACAddress { get => _macAddress; set => _macAddress = value; }
        }
    }
}
