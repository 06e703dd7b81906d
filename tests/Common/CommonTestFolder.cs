using System;
using System.IO;
using talnenia.Common;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.Common
{
    /// <summary>
    /// The SMCommon tests share the process-wide settings, stores and licence state: one collection, run in turn,
    /// with the app data folder (settings, user store, AppList.xml, logs) in a temp folder.
    /// </summary>
    [CollectionDefinition("SMCommon", DisableParallelization = true)]
    public class SMCommonCollection
    {
    }

    public static class CommonTestFolder
    {
        private static readonly Lazy<string> folder = new Lazy<string>(() =>
        {
            string path = Path.Combine(Path.GetTempPath(), "smcommon-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            TalneniaFolderPaths.AppDataFolder = path;
            return path;
        });

        public static string AppData => folder.Value;

        /// <summary>
        /// A new folder under AppData for the engine stand-ins (tool engine, privacy engine, Malware Killer, Security Center),
        /// set as theirs: a test starts with engines that hold nothing
        /// </summary>
        public static string NewEngineFolder()
        {
            string path = Path.Combine(AppData, "engines-" + Guid.NewGuid().ToString("N"));
            ToolManagerClass.Folder = Path.Combine(path, "ToolEngine");
            PGEngine.Folder = Path.Combine(path, "PrivacyGuardian");
            MalwareKillerTool.Folder = Path.Combine(path, "MalwareKiller");
            WscDll.Folder = Path.Combine(path, "SecurityCenter");
            return path;
        }
    }
}
