/*
 * A lazily created singleton that reads and writes the application's JSON database file in the
 * app-data folder. CreateInstance opens the named mutex, or creates it if it doesn't exist yet,
 * before the instance is built. Every read and write then holds that mutex, so file access is
 * serialized across threads and processes that use the same name.
 */
using System;
using System.IO;
using talnenia.Common;
using Newtonsoft.Json;
using System.Threading;

namespace talnenia.Controller.SQLite
{
    public class AppDBController : DBController
    {
        private static readonly Lazy<AppDBController> instance = new Lazy<AppDBController>(CreateInstance);
        private static Mutex _dbMutex;
        public static AppDBController Instance => instance.Value;

        private static AppDBController CreateInstance()
        {
            if (!Mutex.TryOpenExisting(ControllerConstants.AppDatabaseName, out _dbMutex))
            {
                _dbMutex = new Mutex(false, ControllerConstants.AppDatabaseName);
            }

            return new AppDBController();
        }

        public object GetEntitlementData()
        {
            string databaseFile = Path.Combine(TalneniaFolderPaths.AppDataFolder, ControllerConstants.AppDatabaseName);
            string data = null;
            try
            {
                // The mutex is released in finally, so a failed read doesn't block other users.
                // Parsing happens after the release, so only the file access is held under the
                // lock.
                _dbMutex.WaitOne();
                data = Utils.ReadJSONFromFile(databaseFile);
            }
            finally
            {
                _dbMutex.ReleaseMutex();
            }

			// A null read and JSON that won't parse both return null, so callers can't tell a
			// missing file from a corrupt one.
			if (data != null)
			{
				// Check for corrupt database file
				try
				{
                    return JsonConvert.DeserializeObject(data);
				}
				catch
                {
					// ignored 
                }
			}

            return null;
        }

        /// <summary>
        /// Reads the entitlements again from the local cache.
        /// </summary>
        public void ReloadEntitlement()
        {
            EntitlementController.Initialize();
        }

        public void SaveEntitlementData(object raw)
        {
            string databaseFile = Path.Combine(TalneniaFolderPaths.AppDataFolder, ControllerConstants.AppDatabaseName);
            try
            {
                _dbMutex.WaitOne();
                Utils.SaveJSONToFile(databaseFile, raw);
            }
            finally
            {
                _dbMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Writes the bytes verbatim with no JSON serialization or checks, replacing any existing
        /// file.
        /// </summary>
        public void SaveEntitlementData(byte[] raw)
        {
            string databaseFile = Path.Combine(TalneniaFolderPaths.AppDataFolder, ControllerConstants.AppDatabaseName);
            try
            {
                _dbMutex.WaitOne();
                File.WriteAllBytes(databaseFile, raw);
            }
            finally
            {
                _dbMutex.ReleaseMutex();
            }
        }
    }
}
