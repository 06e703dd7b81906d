using Newtonsoft.Json.Linq;
using talnenia.SDK.Interop;
using System.Management;

namespace talnenia.SDKModels
{
    public class DriveScrubberTool : ToolModelBase
    {

        // Format the given volume
        public static bool FormatDrive(string driveLetter, string fileSystem = "FAT32", bool quickFormat = true, int clusterSize = 4096, string label = "DS", bool enableCompression = false)
        {
            if (driveLetter.Length != 2 || driveLetter[1] != ':' || char.IsLetter(driveLetter[0]) == false)
            {
                return false;
            }

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_Volume WHERE DriveLetter = '" + driveLetter + "'");
            bool formatted = false;
            foreach (System.Management.ManagementObject oMO in searcher.Get())
            {
                object result = oMO.InvokeMethod("Format", new object[] { fileSystem, quickFormat, clusterSize, label, enableCompression });
                if (System.Convert.ToUInt32(result) != 0)
                {
                    return false;
                }
                formatted = true;
            }
            return formatted;
        }

        public DriveScrubberTool(string profileName = (string)("recommended"))
            : base(ToolEnum.DRIVE_SCRUBBER,
            profileName)
        {
        }

        public DriveScrubberToolResult PerformDriveScrubberRepair(string drive, bool wipe_drive, bool boot_drive,
                                                                  TWipeMethods wipe_method = TWipeMethods.twmDOD, string wipe_pattern = "", int wipe_passes = 1, bool SaveResult = true) 
        {
            // drive cannot be empty. 
            // wipe_drive and boot_drive can't both be true.  Wiping the drive that is booting will mess stuff up.
            if (drive == "" || wipe_drive && boot_drive)
                return null;

            // make sure they all are in json object format.  if a character, use double quotes.
            // if drive letter, we only want the letter.  something from shell doesn't like "C:");
            JObject jsonFormattedParams = new JObject();
            if (drive.Length > 0)
                jsonFormattedParams["drive"] = drive[0].ToString();

            jsonFormattedParams[nameof(wipe_drive)] = wipe_drive;
            jsonFormattedParams[nameof(boot_drive)] = boot_drive;
            jsonFormattedParams[nameof(wipe_method)] = (int)wipe_method;

            if (wipe_pattern == "")
                jsonFormattedParams[nameof(wipe_pattern)] = "0101010101010101010101";
            else
                jsonFormattedParams[nameof(wipe_pattern)] = wipe_pattern;

            jsonFormattedParams[nameof(wipe_passes)] = wipe_passes;

            return (DriveScrubberToolResult)PerformAction(ActionEnum.START, jsonFormattedParams.ToString(), SaveResult);
        }
    }
}
