// Stand-in for the vendor's antivirus engine definitions updater (AVDefsDownloader, beside vsecapi), in the namespace the
// definitions program (002) sees. It applies definitions files to the engine's database in the engine folder; a file that is
// missing or is no definitions file ("VSEDAT <version>" first line) fails the whole update and changes nothing.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using vsecapi;

namespace SM.SystemShield
{
    public sealed class AVDefsDownloader : IDisposable
    {
        private const int E_FAIL = unchecked((int)0x80004005);

        private bool initialized;

        /// <summary>
        /// Connects to the engine; false when it is not installed
        /// </summary>
        public bool Init()
        {
            initialized = VSEEngine.IsInstalled;
            return initialized;
        }

        public string GetDefVersion()
        {
            return initialized ? VSEEngine.DatVersion : null;
        }

        /// <summary>
        /// Applies the files in order: the engine's database becomes the last of them
        /// </summary>
        public void UpdateDatFiles(string[] datFiles)
        {
            if (!VSEEngine.IsInstalled)
            {
                throw new COMException("The antivirus engine is not installed", E_FAIL);
            }
            if (datFiles == null || datFiles.Length == 0 || datFiles.Any(f => VSEEngine.ReadDatVersion(f) == null))
            {
                throw new COMException("Invalid definitions file", E_FAIL);
            }
            File.Copy(datFiles.Last(), VSEEngine.DatFile, true);
        }

        public void Dispose()
        {
            initialized = false;
        }
    }
}
