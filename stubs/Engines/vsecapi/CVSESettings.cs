// Stand-in for the vendor's antivirus engine (vsecapi): its scan settings, its enums and the objects it reports.
// The settings of the active protection are the engine's own (kept in its folder, shared by every client); a scanner's
// settings are its own copy.
using System;
using Newtonsoft.Json.Linq;

namespace vsecapi
{
    public enum tagActiveProtectionScanningMode
    {
        eScanningModeNone = 0,
        Disabled = 0,
        eScanningModeDatabaseQuarantineClean = 1,
        Enabled = 1,
        eScanningModeDatabaseClean = 2,
        eScanningModeDatabaseDelete = 3,
        eScanningModeDatabaseQuarantine = 4
    }

    [Flags]
    public enum tagIgnoreDetectionType
    {
        eIgnoreDetectionMacro = 8192,
        eIgnoreDetectionRemoteTemplateInjection = 16384
    }

    public enum tagDetectionType
    {
        eDetectionTypeUnknown = 0,
        eDetectionTypeTestFile = 1
    }

    public enum tagComponentType
    {
        eComponentTypeFile = 0
    }

    public enum tagScanResult
    {
        eScanResultInfected = 1,
        eScanResultCleanFailed = 2,
        eScanResultDeleted = 3,
        eScanResultQuarantined = 4,
        eScanResultFailed = 5
    }

    public class CVSESettings
    {
        private readonly JObject local;
        private readonly Action changed;

        /// <summary>
        /// The engine's settings (changed is called after each change), or a scanner's own copy (engine = false)
        /// </summary>
        internal CVSESettings(bool engine, Action changed)
        {
            local = engine ? null : new JObject();
            this.changed = changed;
        }

        public string ExcludedExtensions
        {
            get { return Get("ExcludedExtensions", ""); }
            set { Set("ExcludedExtensions", value ?? ""); }
        }

        public string ExcludedFiles
        {
            get { return Get("ExcludedFiles", ""); }
            set { Set("ExcludedFiles", value ?? ""); }
        }

        public string ExcludedDirs
        {
            get { return Get("ExcludedDirs", ""); }
            set { Set("ExcludedDirs", value ?? ""); }
        }

        public bool ScanAll
        {
            get { return Get("ScanAll", false); }
            set { Set("ScanAll", value); }
        }

        public bool ScanPacked
        {
            get { return Get("ScanPacked", false); }
            set { Set("ScanPacked", value); }
        }

        public bool ScanRecursive
        {
            get { return Get("ScanRecursive", true); }
            set { Set("ScanRecursive", value); }
        }

        public bool FollowLinks
        {
            get { return Get("FollowLinks", false); }
            set { Set("FollowLinks", value); }
        }

        public int HeuristicLevel
        {
            get { return Get("HeuristicLevel", 0); }
            set { Set("HeuristicLevel", value); }
        }

        public tagIgnoreDetectionType IgnoreDetectionTypes
        {
            get { return (tagIgnoreDetectionType)Get("IgnoreDetectionTypes", 0); }
            set { Set("IgnoreDetectionTypes", (int)value); }
        }

        private T Get<T>(string name, T fallback)
        {
            var value = (local ?? VSEEngine.ReadSettings())[name];
            return value == null ? fallback : value.ToObject<T>();
        }

        private void Set(string name, JToken value)
        {
            if (local != null)
            {
                local[name] = value;
            }
            else
            {
                VSEEngine.WriteSetting(name, value);
            }
            changed?.Invoke();
        }
    }

    public class CVSEObject
    {
        internal CVSEObject(string name, tagScanResult scanResult)
        {
            Name = name;
            ArchiveName = "";
            ScanResult = scanResult;
        }

        public string Name { get; private set; }

        public string ArchiveName { get; private set; }

        public tagScanResult ScanResult { get; internal set; }
    }

    public class CVSEDetection
    {
        internal CVSEDetection(string name, tagDetectionType type)
        {
            Name = name;
            Type = type;
            ComponentType = tagComponentType.eComponentTypeFile;
        }

        public string Name { get; private set; }

        public tagDetectionType Type { get; private set; }

        public tagComponentType ComponentType { get; private set; }
    }

    public delegate void OnDetectEventHandler(CVSEObject avObject, CVSEDetection iDetect);

    public delegate void OnSettingsChangeEventHandler();

    public delegate void OnScanObjectEventHandler(string Name);
}
