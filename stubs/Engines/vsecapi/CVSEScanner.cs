// Stand-in for the vendor's antivirus engine (vsecapi): the on-demand scanner. It reads the files it is given and flags those
// holding the EICAR anti-virus test string (so a test can plant one); what it does with a detection follows ScanningMode
// (report only, quarantine into the engine's quarantine folder, or delete; EICAR cannot be disinfected). It skips its own
// folder and what the settings exclude, and changes nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace vsecapi
{
    public class CVSEScanner
    {
        private volatile bool stopped;

        public CVSEScanner()
        {
            VSEEngine.EnsureInstalled();
            Settings = new CVSESettings(false, null);
            ScanningMode = tagActiveProtectionScanningMode.eScanningModeNone;
        }

        public CVSESettings Settings { get; private set; }

        /// <summary>
        /// What to do with a detection; eScanningModeNone only reports it
        /// </summary>
        public tagActiveProtectionScanningMode ScanningMode { get; set; }

        public event OnScanObjectEventHandler OnScanObject;

        public event OnDetectEventHandler OnDetect;

        /// <summary>
        /// Scans a file, or a folder (its sub-folders when ScanRecursive), until done or StopScan
        /// </summary>
        public void ScanPath(string Path)
        {
            stopped = false;
            if (File.Exists(Path))
            {
                ScanFile(Path);
            }
            else if (Directory.Exists(Path))
            {
                ScanFolder(Path);
            }
        }

        public void StopScan()
        {
            stopped = true;
        }

        private void ScanFolder(string folder)
        {
            if (stopped || Detector.IsExcludedFolder(folder, Settings))
            {
                return;
            }
            string[] files;
            string[] folders;
            try
            {
                files = Directory.GetFiles(folder);
                folders = Settings.ScanRecursive ? Directory.GetDirectories(folder) : new string[0];
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return;
            }
            foreach (var file in files)
            {
                if (stopped)
                {
                    return;
                }
                ScanFile(file);
            }
            foreach (var sub in folders)
            {
                if (Settings.FollowLinks || (File.GetAttributes(sub) & FileAttributes.ReparsePoint) == 0)
                {
                    ScanFolder(sub);
                }
            }
        }

        private void ScanFile(string file)
        {
            if (Detector.IsExcludedFile(file, Settings))
            {
                return;
            }
            OnScanObject?.Invoke(file);
            var detection = Detector.Check(file, Settings);
            if (detection != null)
            {
                var result = Detector.Act(file, detection, ScanningMode);
                OnDetect?.Invoke(new CVSEObject(file, result), detection);
            }
        }
    }

    /// <summary>
    /// The engine's detection: the EICAR test string, and the actions on a detected file
    /// </summary>
    internal static class Detector
    {
        // kept in two parts so that no file of this project holds the test string itself
        private static readonly byte[] Eicar = Encoding.ASCII.GetBytes(
            @"X5O!P%@AP[4\PZX54(P^)7CC)7}$" + "EICAR-STANDARD-ANTIVIRUS-TEST-" + "FILE!$H+H*");

        internal static bool IsExcludedFolder(string folder, CVSESettings settings)
        {
            string full = Folder(folder);
            return new[] { VSEEngine.Folder, CVSEQuarantine.RootFolder }.Concat(Split(settings.ExcludedDirs))
                .Any(d => string.Equals(full, Folder(d), StringComparison.OrdinalIgnoreCase));
        }

        internal static bool IsExcludedFile(string file, CVSESettings settings)
        {
            string full = Path.GetFullPath(file);
            string extension = Path.GetExtension(file).TrimStart('.');
            return Split(settings.ExcludedFiles).Any(f => string.Equals(full, Path.GetFullPath(f), StringComparison.OrdinalIgnoreCase))
                || Split(settings.ExcludedExtensions).Any(e => string.Equals(extension, e.TrimStart('*', '.'), StringComparison.OrdinalIgnoreCase))
                || Split(settings.ExcludedDirs).Any(d => full.StartsWith(Folder(d) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
        }

        private static string Folder(string path)
        {
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
        }

        private static IEnumerable<string> Split(string list)
        {
            return (list ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Reads the file; a detection when it holds the test string
        /// </summary>
        internal static CVSEDetection Check(string file, CVSESettings settings)
        {
            try
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var buffer = new byte[65536];
                    int kept = 0;
                    int read;
                    while ((read = stream.Read(buffer, kept, buffer.Length - kept)) > 0)
                    {
                        int length = kept + read;
                        if (IndexOf(buffer, length) >= 0)
                        {
                            return new CVSEDetection("EICAR-Test-File", tagDetectionType.eDetectionTypeTestFile);
                        }
                        kept = Math.Min(Eicar.Length - 1, length);
                        Buffer.BlockCopy(buffer, length - kept, buffer, 0, kept);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
            }
            return null;
        }

        private static int IndexOf(byte[] buffer, int length)
        {
            for (int i = 0; i <= length - Eicar.Length; i++)
            {
                int j = 0;
                while (j < Eicar.Length && buffer[i + j] == Eicar[j])
                {
                    j++;
                }
                if (j == Eicar.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Does what the mode says with a detected file. The test file cannot be disinfected: the clean modes fail to clean
        /// it (and QuarantineClean then quarantines it).
        /// </summary>
        internal static tagScanResult Act(string file, CVSEDetection detection, tagActiveProtectionScanningMode mode)
        {
            try
            {
                switch (mode)
                {
                    case tagActiveProtectionScanningMode.eScanningModeDatabaseQuarantine:
                    case tagActiveProtectionScanningMode.eScanningModeDatabaseQuarantineClean:
                        CVSEQuarantine.Add(file, detection);
                        return tagScanResult.eScanResultQuarantined;
                    case tagActiveProtectionScanningMode.eScanningModeDatabaseDelete:
                        File.Delete(file);
                        return tagScanResult.eScanResultDeleted;
                    case tagActiveProtectionScanningMode.eScanningModeDatabaseClean:
                        return tagScanResult.eScanResultCleanFailed;
                    default:
                        return tagScanResult.eScanResultInfected;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return tagScanResult.eScanResultFailed;
            }
        }
    }
}
