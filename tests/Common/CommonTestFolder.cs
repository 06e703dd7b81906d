using System;
using System.IO;
using talnenia.Common;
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
    }
}
