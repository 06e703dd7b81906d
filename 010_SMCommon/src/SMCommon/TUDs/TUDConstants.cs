/*
 * Holds folder, file-name and path-placeholder constants. Fields filled from the string table are
 * public static and not readonly; they are set when the type is first used.
 */
using System.IO;
using talnenia.Common;
using talnenia.Controller;

namespace talnenia.Controller.TUDs
{
    public class TUDConstants
    {
        public static string TUDsFolderPath = Path.Combine(TalneniaFolderPaths.SDKFolderPath, SMCommon.StringTable.Get(9626));

        public const string _TUDCACHFILE = "TDSSMX.dat";
        public static string _TUDINI = SMCommon.StringTable.Get(14292);
        public static string _TUDCAB = SMCommon.StringTable.Get(14310);
        public static string _TUDSIZip = SMCommon.StringTable.Get(14328);
        public const string _TUDBAKCACHEFILE = "TDSSMX.dat.bak";
        public const string _TUDREQUESTFILE = "TDSREQSMX.dat";
        public const string _INFO_KEY = "<INFO_KEY>";
        public const string _NO_REPONSE_ERROR = "Invalid response from server";
        public const string _PROGRAMFILES_32 = "%programfiles(x86)%";
        public const string _COMMON_PROGRAMFILES_32 = "%commonprogramfiles(x86)%";
        public const string _PROGRAMFILES_64 = "%programfiles%";
        /// <summary>
        /// The _CORRECTIVE values name %ProgramW6432% and %CommonProgramW6432%, which Windows
        /// expands to the 64-bit folders even in a 32-bit process, where %programfiles% and
        /// %commonprogramfiles% give the x86 folders.
        /// </summary>
        public const string _PROGRAMFILES_64_CORRECTIVE = "%programw6432%";
        public const string _COMMON_PROGRAMFILES_64 = "%commonprogramfiles%";
        public const string _COMMON_PROGRAMFILES_64_CORRECTIVE = "%commonprogramw6432%";
    }
}
