namespace SM.SystemMechanic
{
    using talnenia.SDK.Interop;

    /// <summary>
    /// The dashboard tools and recommendations the Options screen can hide or show again (the parameter of its
    /// IntChangeCommand); the ids are the ToolEnum ones.
    /// </summary>
    public enum ToolEnumExtension
    {
        ActiveCare = (int)ToolEnum.ActiveCare,
        InternetCleaner = (int)ToolEnum.InternetCleaner,
        WindowsCleaner = (int)ToolEnum.WindowsCleaner,
        RegistryCleaner = (int)ToolEnum.RegistryCleaner,
        StartupOptimizer = (int)ToolEnum.StartupOptimizer,
        SecurityOptimizer = (int)ToolEnum.SecurityOptimizer,
        MemoryMechanic = (int)ToolEnum.MemoryMechanic,
        DiskDefragger = (int)ToolEnum.DiskDefragger,
        PrivacyShield = (int)ToolEnum.PrivacyShield,
        InstallBrowsingProtection = (int)ToolEnum.InstallBrowsingProtection,
        InstallBrowsingProtectionFree = (int)ToolEnum.InstallBrowsingProtectionFree,
        NetBooster = (int)ToolEnum.NetBooster,
        RepairConnection = (int)ToolEnum.RepairConnection,
        OptiCore = (int)ToolEnum.OptiCore,
        RAMJet = (int)ToolEnum.RAMJet,
        InstallSystemShield = (int)ToolEnum.InstallSystemShield,
        PremiumNoAVDetected = (int)ToolEnum.PremiumNoAVDetected,
        DefsOutOfDateDetected = (int)ToolEnum.DefsOutOfDateDetected,
        UninstallConflictingAV = (int)ToolEnum.UninstallConflictingAV,
        InstallPrivacyGuardian = (int)ToolEnum.InstallPrivacyGuardian,
        InstallPrivacyGuardianFree = (int)ToolEnum.InstallPrivacyGuardianFree,
        InstallMalwareKiller = (int)ToolEnum.InstallMalwareKiller,
        InstallMalwareKillerFree = (int)ToolEnum.InstallMalwareKillerFree,
        StartupOptimizerRecommendation = (int)ToolEnum.StartupOptimizerRecommendation
    }
}
