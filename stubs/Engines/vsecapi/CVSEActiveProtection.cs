// Stand-in for the vendor's antivirus engine (vsecapi): real-time (active) protection. The scanning mode and the settings
// are the engine's own, kept in its folder; a change, made by this process or another, raises OnSettingsChange on every
// initialized client. The real engine's file-system filter is stood for by FileAccessed: when protection is on, the file
// is scanned and each initialized client gets OnDetect, after the action the mode names.
using System.Collections.Generic;
using System.Linq;

namespace vsecapi
{
    public class CVSEActiveProtection
    {
        private static readonly List<CVSEActiveProtection> initialized = new List<CVSEActiveProtection>();

        public CVSEActiveProtection()
        {
            VSEEngine.EnsureInstalled();
            Settings = new CVSESettings(true, SettingsChanged);
        }

        public event OnDetectEventHandler OnDetect;

        public event OnSettingsChangeEventHandler OnSettingsChange;

        public CVSESettings Settings { get; private set; }

        public tagActiveProtectionScanningMode ScanningMode
        {
            get { return (tagActiveProtectionScanningMode)((int?)VSEEngine.ReadSettings()["ScanningMode"] ?? 0); }
            set
            {
                VSEEngine.WriteSetting("ScanningMode", (int)value);
                SettingsChanged();
            }
        }

        public CVSEVersion Version
        {
            get { return new CVSEVersion(VSEEngine.DatVersion); }
        }

        public void Initialize()
        {
            VSEEngine.EnsureInstalled();
            VSEEngine.WatchSettings(SettingsChanged);
            lock (initialized)
            {
                if (!initialized.Contains(this))
                {
                    initialized.Add(this);
                }
            }
        }

        public void UnInitialize()
        {
            lock (initialized)
            {
                initialized.Remove(this);
            }
        }

        /// <summary>
        /// The definitions are read from the engine folder on each use, so there is nothing to reload
        /// </summary>
        public void ReloadDatFiles()
        {
            VSEEngine.EnsureInstalled();
        }

        /// <summary>
        /// Stand-in only: a file on this machine is opened (what the real engine's file-system filter sees)
        /// </summary>
        public static void FileAccessed(string Path)
        {
            var clients = Clients();
            var mode = clients.Count == 0 ? tagActiveProtectionScanningMode.eScanningModeNone : clients[0].ScanningMode;
            if (mode == tagActiveProtectionScanningMode.eScanningModeNone)
            {
                return;
            }
            var settings = clients[0].Settings;
            if (Detector.IsExcludedFile(Path, settings))
            {
                return;
            }
            var detection = Detector.Check(Path, settings);
            if (detection == null)
            {
                return;
            }
            var avObject = new CVSEObject(Path, Detector.Act(Path, detection, mode));
            clients.ForEach(c => c.OnDetect?.Invoke(avObject, detection));
        }

        private static void SettingsChanged()
        {
            Clients().ForEach(c => c.OnSettingsChange?.Invoke());
        }

        private static List<CVSEActiveProtection> Clients()
        {
            lock (initialized)
            {
                return initialized.ToList();
            }
        }
    }

    public class CVSEActiveProtectionClass : CVSEActiveProtection
    {
    }
}
