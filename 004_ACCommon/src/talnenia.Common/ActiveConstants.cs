/*
 * Holds process-wide constants and static paths that identify the suite's applications, their
 * registry roots, versions and folders on disk. ApplicationConstants builds its lookup table of
 * per-application records from its own ids and versions, and from names and paths in
 * TalneniaFolderPaths. As a result, initializing ApplicationConstants needs TalneniaFolderPaths to
 * be initialized first. TalneniaFolderPaths resolves its folders from the machine's special
 * folders and the temp path when the type is first used, and then its static constructor publishes
 * the company folder name to the process environment. Most fields are public statics that are not
 * readonly, so any assignment is seen by every later reader in the process.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace talnenia.Common
{
    /// <summary>
    /// Static field initializers run in textual order, so a field may only use fields declared
    /// above it. For that reason the id and version fields that feed ApplicationIdList and
    /// SMUD_Version sit above them. Moving one below its user would hand the user a default value:
    /// null for a string, Guid.Empty for a Guid.
    /// </summary>
    public static class ApplicationConstants
    {
        public static string CyvavoProductId = "a50de83f-efec-48d0-b4dc-3e98620fc509";

        public static string EntitlementServiceHost = "svc.vendor.example/__svc/EntitlementService";

        /// <summary>
        /// No trailing separator, unlike EntitlementRootPath below. Callers must add one before
        /// appending a subkey name.
        /// </summary>
        public static string AppRegistryRootPath = $"Software\\{TalneniaFolderPaths.CompanyNameFolder}";

        /// <summary>
        /// Ends in a backslash so a folder name can be appended directly. For example,
        /// EntitlementRootPath plus a product folder name gives Software\&lt;company
        /// folder&gt;\entinf\&lt;product folder&gt;, as the per-application records in
        /// ApplicationIdList do.
        /// </summary>
        public static string EntitlementRootPath = $"Software\\{TalneniaFolderPaths.CompanyNameFolder}\\entinf\\";

        public static string APWindowPosition = "APWindowPosition";

        // Profile of the Drive Scrubber tool (the bootable USB wizard)
        public static string ProductTool_DriveScrubber = "recommended";

        public static string SystemMechanicProductId = "88A8C50E-B46F-4067-B6D0-771DC3CCD0BE";
        public static string MalwareKillerProductId = "58737E36-3C4D-4F79-A3E6-A7934B903EED";
        public static string PrivacyGuardianProductId = "63CC3745-CAE3-4D1B-BCF3-9996753617B6";
        public static string talneniaECommId = "11A12794-499E-4FA0-A281-A9A9AA8B2685";

        public static Guid MELBETIX_ApplicationId = new Guid("F6EC5BC3-D8EC-45E3-8218-BB63E9B36D6C");

        public static Guid SMX_ApplicationId = new Guid("6B79DA8B-3832-4591-A523-F958682D26EB");

        public static Guid PG_ApplicationId = new Guid("BF87F2E4-E140-42ED-B9F0-4FA2C2E6683F");

        public static Guid MK_ApplicationId = new Guid("8F8941C3-2A41-4220-99C7-8555990A09C2");

        public static Guid NU_ApplicationId = new Guid("BF5F12A5-6C7E-4DF6-947A-466224844C40");

        public static string SMX_Version = "18.0.0.228";
        public static string PG_Version = "1.0.7.0";
        public static string MK_version = "1.0.0.0";
        public static string NU_version = "1.0.0.0";
        /// <summary>
        /// Private, so callers can reach it only through the record for the main executable in
        /// ApplicationIdList.
        /// </summary>
        private static string MELBETIX_Version = "2.2.0.0";

        // System Mechanic (SMUD) product of the entitlement server: application id in lower case, as products are compared.
        public static string SMUD_ApplicationId = "0f1e2d3c-4b5a-4968-8776-a5b4c3d2e1f0";
        public static string SMUDProductId = "7A6B5C4D-3E2F-4A1B-9C8D-7E6F5A4B3C2D";
        /// <summary>
        /// Takes the value SMX_Version has when the type initializes. A later assignment to
        /// SMX_Version does not change it.
        /// </summary>
        public static string SMUD_Version = SMX_Version;

        /// <summary>
        /// None is the zero value, so a field of this type that is never assigned reads as None.
        /// </summary>
        public enum ComponentType
        {
            None,
            Dashboard,
            CleanMemory,
            FixPCProblems,
            ProtectPC,
            SaveDiskSpace,
            MakeInternetFaster,
            TuneUpAndImprove,
            AntiMalwareComponent,
            SystemMechanicComponent,
            DriverUpdaterComponent,
            SystemShield,
            SAR,
            DRIVE_SCRUBBER,
            ByePass,
            DriveScrubber,
            MalwareKiller,
            PrivacyGuardian,
            SearchRecover,
            SystemMechanic
        }

        /// <summary>
        /// The component the program was started for alone (command line), and the one selected at start.
        /// </summary>
        public static ComponentType StandaloneComponent = ComponentType.None;
        public static ComponentType SelectedComponent = ComponentType.Dashboard;

        /// <summary>
        /// Keyed by executable file name with the default ordinal, case-sensitive comparer, so
        /// lookups must use the lower-case names from TalneniaFolderPaths exactly. ECommId and
        /// ProductId are upper-cased once here, so comparisons against them should use upper case.
        /// A duplicate key in this initializer would throw during type initialization, and every
        /// later access to ApplicationConstants would then fail with a TypeInitializationException.
        /// </summary>
        public static Dictionary<string, ApplicationInfo> ApplicationIdList = new Dictionary<string, ApplicationInfo>()
        {
            {
                TalneniaFolderPaths.CyvavoExecutableName, new ApplicationInfo()
                {
                    ExecutableName = TalneniaFolderPaths.CyvavoExecutableName,
                    ApplicationDisplayName = "Phoenix 360",
                    ApplicationId = MELBETIX_ApplicationId,
                    AppFolderName = CommonConstants.P360ActivePanel,
                    TalneniaRegistryPath = EntitlementRootPath,
                    UninstallRegPath = SmartUpdaterConstants.P360UninstallGUID,
                    Version = MELBETIX_Version,
                    IsSDKRequired = false,
                    ECommId = talneniaECommId.ToUpper(),
                    ProductId = CyvavoProductId.ToUpper()
                }
            },
            {
                TalneniaFolderPaths.SystemMechanicExecutableName, new ApplicationInfo()
                {
                    ExecutableName = TalneniaFolderPaths.SystemMechanicExecutableName,
                    ApplicationDisplayName = "System Mechanic",
                    ApplicationId = SMX_ApplicationId,
                    AppFolderName = CommonConstants.SystemMechanic,
                    TalneniaRegistryPath = EntitlementRootPath + CommonConstants.SystemMechanic,
                    UninstallRegPath = SmartUpdaterConstants.SMUninstallGUID,
                    Version = SMX_Version,
                    IsSDKRequired = true,
                    ECommId = talneniaECommId.ToUpper(),
                    ProductId = SystemMechanicProductId.ToUpper()
                }
            },
            {
                TalneniaFolderPaths.PrivacyGuardianExecutableName, new ApplicationInfo()
                {
                    ExecutableName = TalneniaFolderPaths.PrivacyGuardianExecutableName,
                    ApplicationDisplayName = "Privacy Guardian",
                    ApplicationId = PG_ApplicationId,
                    AppFolderName = CommonConstants.PrivacyGuardian,
                    TalneniaRegistryPath = EntitlementRootPath + CommonConstants.PrivacyGuardian,
                    UninstallRegPath = CommonConstants.PrivacyGuardian,
                    Version = PG_Version,
                    IsSDKRequired = false,
                    ECommId = talneniaECommId.ToUpper(),
                    ProductId = PrivacyGuardianProductId.ToUpper()
                }
            },
            {
                TalneniaFolderPaths.MalwareKillerExecutableName, new ApplicationInfo()
                {
                    ExecutableName = TalneniaFolderPaths.MalwareKillerExecutableName,
                    ApplicationDisplayName = "Malware Killer",
                    ApplicationId = MK_ApplicationId,
                    AppFolderName = CommonConstants.MalwareKiller,
                    TalneniaRegistryPath = EntitlementRootPath + CommonConstants.MalwareKiller,
                    UninstallRegPath = SmartUpdaterConstants.MKUninstallGUID,
                    Version = MK_version,
                    IsSDKRequired = false,
                    ECommId = talneniaECommId.ToUpper(),
                    ProductId = MalwareKillerProductId.ToUpper()
                }
            }
        };
    }

    public static class TalneniaFolderPaths
    {
        public static string CompanyNameFolder = "Cyvavo";
        public static string CompanyNameProduct = CommonConstants.SystemMechanic;

        /// <summary>
        /// Per-machine data folder: CommonApplicationData joined with CompanyNameFolder. This works
        /// only because CompanyNameFolder is declared above it.
        /// </summary>
        public static string AppDataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyNameFolder);

        public static string SDKFolderPath = System.IO.Path.Combine(AppDataFolder, "{97653814-8BC4-4439-BF04-07D054443D89}");
        /// <summary>
        /// Directory of the assembly that contains this class, which is not necessarily the
        /// directory of the host executable.
        /// </summary>
        public static string AppLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public static string SystemMechanicExecutableName = "systemmechanic.exe";
        public static string PrivacyGuardianExecutableName = "privacyguardianapplication.exe";
        public static string MalwareKillerExecutableName = "zam.exe";
        public static string NortonUtilityExecutableName = "nortonutility.exe";
        public static string ActiveCommExecutableName = "activebridge.exe";
        public static string ActiveSyncExecutableName = "activebridge.exe";
        public static string CyvavoExecutableName = "cyvavo.exe";

        /// <summary>
        /// Per-user temp folder from Path.GetTempPath joined with the company folder name. The
        /// backup folder, settings backup, install log and watcher file below all live inside it,
        /// so each user session gets its own copies.
        /// </summary>
        public static string TempLogFolderPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), CompanyNameFolder);

        public static string BackupFolderPath = System.IO.Path.Combine(TempLogFolderPath, "data_backup");
        public static string LegacySettingsFile = System.IO.Path.Combine(BackupFolderPath, "acsback.json");
        public static string InstallLogFile = System.IO.Path.Combine(TempLogFolderPath, "InstallLog.txt");

        public static string FileWatcherFileName = "InstallAction.txt";
        public static string FileWatcherFile = System.IO.Path.Combine(TempLogFolderPath, FileWatcherFileName);

        public static string ActiveCoreLocation
        {
            get
            {
                // A 64-bit process asks for the x86 common files folder explicitly. A 32-bit
                // process on 64-bit Windows gets that same folder from CommonProgramFiles, so both
                // end up under the 32-bit common files tree. The path is rebuilt on every read
                // rather than cached.
                return Environment.Is64BitProcess
                    ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), CompanyNameFolder, "ActiveCore")
                    : System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), CompanyNameFolder, "ActiveCore");
            }
        }

        /// <summary>
        /// Runs on first access to the class, after all the static field initializers above, so
        /// CompanyNameFolder is already set.
        /// </summary>
        static TalneniaFolderPaths()
        {
            // Checks only the current process environment, so a value inherited from the parent
            // process is kept. The value set below is visible to this process and to child
            // processes it starts afterwards.
            if (Environment.GetEnvironmentVariable("VendorName") == null)
            {
                System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyNameFolder);
                Environment.SetEnvironmentVariable("VendorName", CompanyNameFolder);
            }
        }
    }
}
