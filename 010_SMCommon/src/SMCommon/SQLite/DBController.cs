/*
 * Base class for database controllers. Its one virtual method copies a named file from the active
 * core-files folder into the app-data folder and clears the read-only flag on the copy so that it
 * can be written later.
 */
using System.IO;
using talnenia.Common;

namespace talnenia.Controller.SQLite
{
    public abstract class DBController
    {
        public virtual bool CopyDataFile(string fileName)
        {
            string databaseFile = Path.Combine(AppProperties.Instance.ActiveCoreFilesFolder, fileName);
            string systemDatabaseMercFile = Path.Combine(TalneniaFolderPaths.AppDataFolder, fileName);

            try
            {
                // File.Copy doesn't overwrite, so an existing destination, a missing source or any
                // other error returns false instead of throwing.
                File.Copy(databaseFile, systemDatabaseMercFile);

                FileAttributes attributes = File.GetAttributes(systemDatabaseMercFile);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    attributes = attributes & ~FileAttributes.ReadOnly;
                    File.SetAttributes(systemDatabaseMercFile, attributes);
                }

                return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }
    }
}
