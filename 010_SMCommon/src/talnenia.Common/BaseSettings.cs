using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.Common
{
    /// <summary>
    /// Settings kept as one JSON object in a file (FileName), guarded by a named mutex shared by the programs.
    /// Typed values are read back leniently: "True", "123" or a JSON date string convert to the asked type.
    /// </summary>
    public class BaseSettings
    {
        /// <summary>
        /// Raised after the settings were saved (true) or read again from the file (false).
        /// </summary>
        public event EventHandler<bool> Updated;

        protected string FileName;
        protected Dictionary<string, object> Items = new Dictionary<string, object>();
        protected Mutex m_mutex;
        private string m_text;
        private FileSystemWatcher m_watcher;

        protected void CreateMutex(string name)
        {
            if (!Mutex.TryOpenExisting(name, out m_mutex))
            {
                m_mutex = new Mutex(false, name);
            }
        }

        protected Dictionary<string, object> ReadData()
        {
            Lock();
            try
            {
                string json = File.Exists(FileName) ? File.ReadAllText(FileName) : null;
                var items = (string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(json))
                    ?? new Dictionary<string, object>();
                m_text = json;
                return items;
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
                return new Dictionary<string, object>(Items);
            }
            finally
            {
                m_mutex?.ReleaseMutex();
            }
        }

        protected void SaveData(Dictionary<string, object> items)
        {
            Lock();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                string json = JsonConvert.SerializeObject(items, Formatting.Indented);
                File.WriteAllText(FileName, json);
                m_text = json;
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
            finally
            {
                m_mutex?.ReleaseMutex();
            }
            Updated?.Invoke(this, true);
        }

        public void ReloadData()
        {
            Items = ReadData();
            Updated?.Invoke(this, false);
        }

        /// <summary>
        /// Follows the file: when another program has saved it, it is read again (ReloadData).
        /// </summary>
        protected void WatchFile()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            m_watcher = new FileSystemWatcher(Path.GetDirectoryName(FileName), Path.GetFileName(FileName));
            FileSystemEventHandler changed = (sender, e) =>
            {
                bool reread;
                Lock();
                try
                {
                    string known = m_text;
                    var items = ReadData();
                    reread = m_text != known;
                    if (reread)
                    {
                        Items = items;
                    }
                }
                finally
                {
                    m_mutex?.ReleaseMutex();
                }
                if (reread)
                {
                    Updated?.Invoke(this, false);
                }
            };
            m_watcher.Changed += changed;
            m_watcher.Created += changed;
            m_watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The value saved under the key, or defaultValue.
        /// </summary>
        public T GetProperty<T>(T defaultValue, string key)
        {
            object value;
            if (key == null || !Items.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }
            try
            {
                if (value is T)
                {
                    return (T)value;
                }
                if (value is JToken)
                {
                    return ((JToken)value).ToObject<T>();
                }
                if (value is string && typeof(T) != typeof(string))
                {
                    try
                    {
                        return JsonConvert.DeserializeObject<T>((string)value);
                    }
                    catch (JsonException)
                    {
                    }
                }
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// The text saved under the name, or defaultValue (name first, as the callers of text settings write it).
        /// </summary>
        public string GetProperty(string name, string defaultValue)
        {
            return GetProperty<string>(defaultValue, name);
        }

        /// <summary>
        /// Saves the value under the key, over the file as it is now (another program may have written it meanwhile).
        /// </summary>
        public void SetProperty<T>(T value, string key)
        {
            Lock();
            try
            {
                Items = ReadData();
                Items[key] = value;
                SaveData(Items);
            }
            finally
            {
                m_mutex?.ReleaseMutex();
            }
        }

        private void Lock()
        {
            try
            {
                m_mutex?.WaitOne();
            }
            catch (AbandonedMutexException)
            {
            }
        }
    }

    /// <summary>
    /// The settings files of the programs.
    /// </summary>
    public static class Settings
    {
        private static readonly Lazy<UserData> m_userData = new Lazy<UserData>(() => new UserData());
        private static readonly Lazy<ToolData> m_toolData = new Lazy<ToolData>(() => new ToolData());
        private static readonly Lazy<AppData> m_appData = new Lazy<AppData>(() => new AppData());
        private static readonly Lazy<UndoData> m_undoData = new Lazy<UndoData>(() => new UndoData());

        public static UserData UserData => m_userData.Value;
        public static ToolData ToolData => m_toolData.Value;
        public static AppData AppData => m_appData.Value;
        public static UndoData UndoData => m_undoData.Value;
    }

    public abstract class FileSettings : BaseSettings
    {
        protected FileSettings(string fileName)
        {
            CreateMutex("Global\\SM" + fileName);
            FileName = Path.Combine(AppProperties.Instance.AppDataFolder, fileName);
            Items = ReadData();
            WatchFile();
        }
    }

    /// <summary>
    /// Data the tools keep between runs.
    /// </summary>
    public class ToolData : FileSettings
    {
        public ToolData() : base(talnenia.Controller.ControllerConstants.ToolDataFileName)
        {
        }

        /// <summary>
        /// Services the energy booster leaves alone ("*" = all).
        /// </summary>
        public string EBExcludedServices
        {
            get { return GetProperty(nameof(EBExcludedServices), string.Empty); }
            set { SetProperty(value, nameof(EBExcludedServices)); }
        }

        public string PGBrowserAttributes
        {
            get { return GetProperty(nameof(PGBrowserAttributes), string.Empty); }
            set { SetProperty(value, nameof(PGBrowserAttributes)); }
        }

        /// <summary>
        /// Startup items found by the first startup optimizer analysis.
        /// </summary>
        public string SOSnapshot
        {
            get { return GetProperty(nameof(SOSnapshot), string.Empty); }
            set { SetProperty(value, nameof(SOSnapshot)); }
        }
    }

    /// <summary>
    /// Application state: language, installed version, repairs made, last entitlement update.
    /// </summary>
    public class AppData : FileSettings
    {
        public AppData() : base(talnenia.Controller.ControllerConstants.AppDataFileName)
        {
        }

        public string Language
        {
            get { return GetProperty(nameof(Language), string.Empty); }
            set { SetProperty(value, nameof(Language)); }
        }

        public string OldLanguage
        {
            get { return GetProperty(nameof(OldLanguage), string.Empty); }
            set { SetProperty(value, nameof(OldLanguage)); }
        }

        public string ProductVersion
        {
            get { return GetProperty(nameof(ProductVersion), string.Empty); }
            set { SetProperty(value, nameof(ProductVersion)); }
        }

        public int RepairCount
        {
            get { return GetProperty(0, nameof(RepairCount)); }
            set { SetProperty(value, nameof(RepairCount)); }
        }

        public DateTime EntitlementUpdateTime
        {
            get { return GetProperty(DateTime.MinValue, nameof(EntitlementUpdateTime)); }
            set { SetProperty(value, nameof(EntitlementUpdateTime)); }
        }
    }

    /// <summary>
    /// Undo (SafetyNet) records: tool result JSON by time stamp.
    /// </summary>
    public class UndoData : FileSettings
    {
        public UndoData() : base(talnenia.Controller.ControllerConstants.UndoFileName)
        {
        }

        public int Count => Items.Count;

        /// <summary>
        /// The record at the index: (time stamp, tool result).
        /// </summary>
        public Tuple<string, string> GetAt(int index)
        {
            KeyValuePair<string, object> item = Items.ElementAt(index);
            return Tuple.Create(item.Key, GetProperty(item.Key, string.Empty));
        }

        public bool Remove(string key)
        {
            bool removed = Items.Remove(key);
            if (removed)
            {
                SaveData(Items);
            }
            return removed;
        }
    }
}
