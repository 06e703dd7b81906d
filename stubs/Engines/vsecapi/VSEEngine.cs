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
            lock (sync)
            {
                string path = Path.Combine(Folder, "settings.json");
                return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            }
        }

        internal static void WriteSetting(string name, JToken value)
        {
            lock (sync)
            {
                var settings = ReadSettings();
                settings[name] = value;
                Directory.CreateDirectory(Folder);
                File.WriteAllText(Path.Combine(Folder, "settings.json"), settings.ToString());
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
