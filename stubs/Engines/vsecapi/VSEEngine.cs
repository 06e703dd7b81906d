// Stand-in for the vendor's antivirus engine (the COM library vsecapi): where the engine lives and what it keeps there.
// The engine folder holds the definitions database vsecapi.dat (its presence is what "installed" means: every engine class
// throws "class not registered" without it), the settings (settings.json) and the quarantine (Quarantine/).
// A definitions file is text whose first line is "VSEDAT <version>".
using System;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace vsecapi
{
    public static class VSEEngine
    {
        /// <summary>
        /// Environment variable naming the engine folder (read when Folder is not set)
        /// </summary>
        public const string FolderVariable = "TALNENIA_VSECAPI_DIR";

        internal const string DatHeader = "VSEDAT ";

        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        private static readonly object sync = new object();
        private static string folder;
        private static string knownSettings;
        private static FileSystemWatcher settingsWatcher;

        /// <summary>
        /// The engine folder: set here, else the FolderVariable environment variable, else ProgramData\talnenia\vsecapi
        /// </summary>
        public static string Folder
        {
            get { return ChooseFolder(folder, FolderVariable, "vsecapi"); }
            set { folder = value; }
        }

        /// <summary>
        /// An engine's folder, as every engine stand-in chooses it: the one set in code, else the environment variable's,
        /// else ProgramData\talnenia\&lt;name&gt;
        /// </summary>
        internal static string ChooseFolder(string set, string variable, string name)
        {
            return set
                ?? Environment.GetEnvironmentVariable(variable)
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "talnenia", name);
        }

        internal static string DatFile
        {
            get { return Path.Combine(Folder, "vsecapi.dat"); }
        }

        public static bool IsInstalled
        {
            get { return File.Exists(DatFile); }
        }

        /// <summary>
        /// What the engine installer leaves: the engine folder with its definitions database of the given version
        /// </summary>
        public static void Install(string datVersion)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(DatFile, DatHeader + datVersion + Environment.NewLine);
        }

        /// <summary>
        /// What the engine uninstaller removes: the definitions database (settings and quarantine stay)
        /// </summary>
        public static void Uninstall()
        {
            File.Delete(DatFile);
        }

        internal static void EnsureInstalled()
        {
            if (!IsInstalled)
            {
                throw new COMException("Class not registered", REGDB_E_CLASSNOTREG);
            }
        }

        internal static string DatVersion
        {
            get { return ReadDatVersion(DatFile); }
        }

        /// <summary>
        /// The version a definitions file carries, or null when it is none
        /// </summary>
        internal static string ReadDatVersion(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            using (var reader = new StreamReader(path))
            {
                string header = reader.ReadLine();
                return header != null && header.StartsWith(DatHeader) ? header.Substring(DatHeader.Length).Trim() : null;
            }
        }

        #region Settings file

        internal static JObject ReadSettings()
        {
            string text = ReadSettingsText();
            return text != null ? JObject.Parse(text) : new JObject();
        }

        private static string ReadSettingsText()
        {
            lock (sync)
            {
                string path = Path.Combine(Folder, "settings.json");
                return File.Exists(path) ? File.ReadAllText(path) : null;
            }
        }

        internal static void WriteSetting(string name, JToken value)
        {
            lock (sync)
            {
                var settings = ReadSettings();
                settings[name] = value;
                Directory.CreateDirectory(Folder);
                knownSettings = settings.ToString();
                File.WriteAllText(Path.Combine(Folder, "settings.json"), knownSettings);
            }
        }

        /// <summary>
        /// Follows the settings file of the engine folder: changed is called when another process has changed it (this
        /// process's own changes are known already)
        /// </summary>
        internal static void WatchSettings(Action changed)
        {
            lock (sync)
            {
                if (settingsWatcher != null && settingsWatcher.Path == Folder)
                {
                    return;
                }
                settingsWatcher?.Dispose();
                knownSettings = ReadSettingsText();
                settingsWatcher = new FileSystemWatcher(Folder, "settings.json");
                FileSystemEventHandler handler = (sender, e) =>
                {
                    lock (sync)
                    {
                        string text = ReadSettingsText();
                        if (text == knownSettings)
                        {
                            return;
                        }
                        knownSettings = text;
                    }
                    changed();
                };
                settingsWatcher.Changed += handler;
                settingsWatcher.Created += handler;
                settingsWatcher.EnableRaisingEvents = true;
            }
        }

        #endregion
    }

    public class CVSEVersion
    {
        internal CVSEVersion(string datVersion)
        {
            DatVersion = datVersion;
        }

        public string DatVersion { get; private set; }
    }
}
