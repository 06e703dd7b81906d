// Stand-in for the vendor's native tool engine (the COM type library talnenia.SDK.Interop): its enums and constants.
// Names are the ones the project uses; names that stand for the same tool or action share one value.
// Tool ids follow the dashboard, history and hide-tool switches of 012 (30, 40, 60, 90, 130, 140, 190, 290, 400, 410, 470,
// 480, 540-543, 570/571, 580/581, 295/296, 8050, ActiveCare 1) and 010 (SystemShieldToolId 635); the others are this
// engine's own.
namespace talnenia.SDK.Interop
{
    public enum ToolEnum
    {
        TOOL_NONE = 0,
        TOOL_NULL = 0,

        ActiveCare = 1,

        InternetCleaner = 30,
        INTERNET_CLEANER = 30,

        WindowsCleaner = 40,
        Recyclebin = 41,
        Certificate = 42,

        JunkCleaner = 50,
        TOOL_JUNK_CLEANER = 50,
        TE_CLEAN = 50,
        JunkFilePatterns = 51,

        RegistryCleaner = 60,
        RegCleaner = 60,

        StartupOptimizer = 90,
        getRegistryThreat = 91,
        getFolderThreat = 92,
        getTaskThreat = 93,
        getServiceThreat = 94,

        HomePage = 100,
        TOOL_HOMEPAGE = 100,
        Analyze = 100,
        Repair = 101,
        ResearchAndRepair = 101,
        Services = 102,

        AccessorySuite = 110,
        PCCleaner = 110,
        EN_TOOLID_PCCLEANER = 110,
        PCCleanup = 110,
        QuickCleanup = 111,
        EN_TOOLID_UNDO = 112,

        TalneniaBrowserAccelerator = 120,
        TalneniaRepairCenter = 121,

        SecurityOptimizer = 130,

        MemoryDefrag = 140,
        MemoryDefragTool = 140,
        MemoryMechanic = 140,

        SecurityInfo = 150,
        StoredPasswords = 160,

        SoftwareInventory = 170,
        AdvancedUninstaller = 170,

        StorageInfo = 180,
        STORAGEINFO = 180,
        MemInfo = 181,
        mem_info = 181,
        OSInfo = 182,

        DiskDefrag = 190,
        dfgToolID = 190,
        DiskDefragger = 190,

        AcceleWrite = 200,
        SearchRecover = 210,

        DriveScrubber = 220,
        DRIVE_SCRUBBER = 220,

        DuplicateFiles = 230,
        Tool_DuplicateFiles = 230,

        Incinerator = 240,
        Tool_Incinerator = 240,

        SystemRestore = 250,
        SystemRestoreTool = 250,

        Reliability = 260,
        TT_TUNEUP = 270,

        PrivacyShield = 290,
        EN_TOOLID_PRIVACYSHIELD = 290,

        InstallBrowsingProtection = 295,
        InstallBrowsingProtectionFree = 296,

        NetBooster = 400,

        ConnectionRepair = 410,
        RepairConnection = 410,
        RepairBrokenInternet = 410,

        OptiCore = 470,
        RAMJet = 480,

        InstallSystemShield = 540,
        Tool_SystemShield_install = 540,
        PremiumNoAVDetected = 541,
        Tool_MissingAVInstall = 541,
        DefsOutOfDateDetected = 542,
        Tool_AVDefsOutOfDateUpdate = 542,
        UninstallConflictingAV = 543,
        Tool_MaliciousAVInstall = 543,

        InstallPrivacyGuardian = 570,
        Tool_PrivacyGuardian_install = 570,
        InstallPrivacyGuardianFree = 571,
        Tool_PrivacyGuardian_free_install = 571,

        InstallMalwareKiller = 580,
        Tool_TuneUpUtilities = 580,
        InstallMalwareKillerFree = 581,
        Tool_TuneUpUtilitiesFree = 581,

        AVScanner = 635,

        StartupOptimizerRecommendation = 8050
    }

    public enum ActionEnum
    {
        INVALID = -1,
        None = 0,

        Analyze = 1,
        ACTION_ANALYZE = 1,
        Analysis = 1,

        Repair = 2,
        ACTION_REPAIR = 2,
        Clean = 2,
        EN_ACT_CLEAN = 2,

        ACTION_ROLLBACK = 3,

        OPTIMIZATION = 4,
        Optimize = 4,

        Status = 5,
        GetStatus = 6,
        Enable = 7,
        Disable = 8,
        Recover = 9,
        AddStartups = 10,
        ChangeStartups = 11,
        DeleteStartups = 12,
        PerformTool = 13,
        START = 14,
        Fix = 15,
        Warning = 16,

        Action_OLDSOP_Search = 20,
        Action_OLDSOP_Incinerate = 21,
        Action_GetIncineratorStatus = 22,
        Action_EnableIncinerator = 23,
        Action_DisableIncinerator = 24
    }

    public enum ErrorEnum
    {
        ERROR_CODE_OK = 0,
        ERROR_SUCCESS = 0,
        ErrorSO_OK = 0,
        ERR_PARENT_TOOL = 2
    }

    public enum CustomDataType
    {
        cdtJSON = 1
    }

    public static class Constants
    {
        /// <summary>
        /// Service status "running" (the Win32 SERVICE_RUNNING value) as the startup services report it
        /// </summary>
        public const int SERVICE_RUNNING = 4;

        /// <summary>
        /// Profile of the privacy shield tool, and the SmartScreen modes its "smart_screen" setting takes
        /// </summary>
        public const string TOOL_NAME_PRIVACYSHIELD = "PrivacyShield";
        public const string SMART_SCREEN_OFF = "Off";
        public const string SMART_SCREEN_ON_WARN = "Prompt";
        public const string SMART_SCREEN_ON_BLOCK = "RequireAdmin";
    }
}
