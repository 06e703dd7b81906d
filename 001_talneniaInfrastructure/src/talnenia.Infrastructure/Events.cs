using Microsoft.Practices.Prism.Events;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// Base of the events that name a view: AppContext publishes one after displaying its view.
    /// </summary>
    public class ActivateViewEvent : CompositePresentationEvent<object>
    {
    }

    #region Views (payload: the tool/page id of the view, boxed)

    public class ActiveCareSelectedEvent : ActivateViewEvent
    {
    }

    public class AntiMalwareProSelectedEvent : ActivateViewEvent
    {
    }

    public class AntiMalwareReportSelectedEvent : ActivateViewEvent
    {
    }

    public class ByePassSelectedEvent : ActivateViewEvent
    {
    }

    public class DriveScrubberBootableUSBWizardSelectedEvent : ActivateViewEvent
    {
    }

    public class DriveScrubberWipeWizardSelectedEvent : ActivateViewEvent
    {
    }

    public class EnergyBoosterSelectedEvent : ActivateViewEvent
    {
    }

    public class FirewallReportSelectedEvent : ActivateViewEvent
    {
    }

    public class LBRealTimeSelectedEvent : ActivateViewEvent
    {
    }

    public class MalwareKillerQuarantineSelectedEvent : ActivateViewEvent
    {
    }

    public class MalwareKillerScanSelectedEvent : ActivateViewEvent
    {
    }

    public class MalwareKillerSelectedEvent : ActivateViewEvent
    {
    }

    public class MemoryMechanicSelectedEvent : ActivateViewEvent
    {
    }

    public class OptionsSelectedEvent : ActivateViewEvent
    {
    }

    public class OverviewSelectedEvent : ActivateViewEvent
    {
    }

    public class PrivacyGuardianBrowsersSelectedEvent : ActivateViewEvent
    {
    }

    public class PrivacyGuardianDashboardSelectedEvent : ActivateViewEvent
    {
    }

    public class PrivacyGuardianPrivateSearchSelectedEvent : ActivateViewEvent
    {
    }

    public class PrivacyGuardianReportsSelectedEvent : ActivateViewEvent
    {
    }

    public class PrivacyGuardianTracksSelectedEvent : ActivateViewEvent
    {
    }

    public class PrivacyShieldSelectedEvent : ActivateViewEvent
    {
    }

    public class ProgramAcceleratorSelectedEvent : ActivateViewEvent
    {
    }

    public class SafetyNetSelectedEvent : ActivateViewEvent
    {
    }

    public class SearchRecoverySelectedEvent : ActivateViewEvent
    {
    }

    public class StartupOptimizerSelectedEvent : ActivateViewEvent
    {
    }

    public class SystemShieldUpdateEvent : ActivateViewEvent
    {
    }

    #endregion

    #region Payload int (a tool id, a state or 0)

    public class ActiveCareSchedulerEvent : CompositePresentationEvent<int>
    {
    }

    public class ActiveCareToasterEvent : CompositePresentationEvent<int>
    {
    }

    public class EntitlementUpdatedEvent : CompositePresentationEvent<int>
    {
    }

    public class FistTimeSystemShieldInstallEvent : CompositePresentationEvent<int>
    {
    }

    public class HideClearedEvent : CompositePresentationEvent<int>
    {
    }

    public class HistorySelectedEvent : CompositePresentationEvent<int>
    {
    }

    public class HomePageToolRepairedEvent : CompositePresentationEvent<int>
    {
    }

    public class InstallOnAnotherComputerSelectedEvent : CompositePresentationEvent<int>
    {
    }

    public class InstallSystemShieldEvent : CompositePresentationEvent<int>
    {
    }

    public class IntelliStatusSelectedEvent : CompositePresentationEvent<int>
    {
    }

    public class OptionsClosedEvent : CompositePresentationEvent<int>
    {
    }

    public class ReanalyzeSelectedToolEvent : CompositePresentationEvent<int>
    {
    }

    public class SSDefsUpdatedEvent : CompositePresentationEvent<int>
    {
    }

    public class SSHistorySelectedEvent : CompositePresentationEvent<int>
    {
    }

    public class SSQuarantineSelectedEvent : CompositePresentationEvent<int>
    {
    }

    public class SystemShieldAVConflictEvent : CompositePresentationEvent<int>
    {
    }

    public class SystemShieldInstalledEvent : CompositePresentationEvent<int>
    {
    }

    public class UICultureChangeEvent : CompositePresentationEvent<int>
    {
    }

    public class WizardSelectedEvent : CompositePresentationEvent<int>
    {
    }

    #endregion

    #region Payload bool

    public class MenuLockUnlockEvent : CompositePresentationEvent<bool>
    {
    }

    public class RepairSelectedEvent : CompositePresentationEvent<bool>
    {
    }

    #endregion

    #region Payload string (AppClose: the reason; SSWizardScan: the path to scan, "" = full scan)

    public class AppCloseEvent : CompositePresentationEvent<string>
    {
    }

    public class SSWizardScanSelectedEvent : CompositePresentationEvent<string>
    {
    }

    #endregion

    #region Payload ABControllerAction

    public class ABControllerActionEvent : CompositePresentationEvent<ABControllerAction>
    {
    }

    #endregion
}
