/*
 * Handles the dashboard's buttons and tile drop-down menus. Click handlers publish Prism events,
 * open views through AppContext, launch browser links or run an external process. Each tile menu
 * is an int "selected index" property: 0 opens that tool, and 1 shows the hide dialog and records
 * the tool in HideHomePageToolId. Every such setter then resets its backing field to -1 and raises
 * change notification, so the menu shows no selection and the same item can be chosen again. The
 * scan handlers set a DashboardSettings profile before calling AnalyzeNowClick, so that order must
 * be kept.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.Events;
using SMCommon;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace SystemMechanic.Dashboard
{
	public partial class OverviewViewModel : BindableBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SummaryCloseClick()
		{
			// The persisted setting is the negation of IsDisplaySummaryOption, so a true option
			// stores DisplaySummaryAfterRepair as false.
			Settings.UserData.DisplaySummaryAfterRepair = !IsDisplaySummaryOption;
			DisplayRepairSummary = false;
			// The summary is hidden first, then OverviewSelectedEvent is published with payload 0.
			EventAggregator.GetEvent<OverviewSelectedEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HistoryCommandClick()
		{
			// The history view is displayed before HistorySelectedEvent is published, with no
			// event object in the ViewContext.
			AppContext.DisplayView(new ViewContext("HistoryView", "", null, 0), true);
			EventAggregator.GetEvent<HistorySelectedEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PCStatusCommandClick()
		{
			EventAggregator.GetEvent<IntelliStatusSelectedEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LearnAboutAVClick()
		{
			// The link opened in the default browser is whatever
			// EntitlementController.NoAntivirusInstalled() returns.
			CommonUtil.StartBrowserProcess(EntitlementController.NoAntivirusInstalled(), WebBrowsers.Default);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisableRTPMoreInfoClick()
		{
			CommonUtil.StartBrowserProcess(EntitlementController.GetHelpLink(), WebBrowsers.Default);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateAVDefsClick()
		{
			// The definitions executable is expected in the application folder; its path is joined
			// from two constants.
			string filePath = Path.Combine(SMConstants.AppLocation, SMConstants.SystemShieldDefsExecutableName);
			// Runs the executable with TaskSchedulerConstants.AVDefs as its argument, passing the
			// extra flag and count as given.
			CommonUtil.ExecuteProcess(filePath, TaskSchedulerConstants.AVDefs, true, 5);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NavToAVScreenClick()
		{
			// Unlike HistoryCommandClick, the event object itself goes into the ViewContext
			// instead of being published here.
			AppContext.DisplayView(new ViewContext(SMConstants.NavToViewName, "", EventAggregator.GetEvent<AntiMalwareProSelectedEvent>(), 0), true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LicenseAbusedOKClick()
		{
			// Only clears the flag; no other state changes when the license notice is dismissed.
			IsLicenseAbused = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAVDefsUpdate(int id)
		{
			// The id argument is ignored; results are refreshed only while the dashboard is on
			// screen.
			if (Controller.IsDashBoardDisplayed)
			{
				DisplayResult();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallSSClick()
		{
			EventAggregator.GetEvent<InstallSystemShieldEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeepScanClick()
		{
			// The profile is set first so it is already in place when AnalyzeNowClick starts the
			// analysis.
			DashboardSettings.SetProfile(DashboardSettings.DeepScanProfile);
			AnalyzeNowClick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QuickScanClick()
		{
			DashboardSettings.SetProfile(DashboardSettings.QuickScanProfile);
			// Same flow as DeepScanClick with the quick profile; both share AnalyzeNowClick.
			AnalyzeNowClick();
		}

		public int HideSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _hideSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Unlike the tile menu properties below, this one keeps the assigned value and
				// notifies only through SetProperty.
				SetProperty(ref _hideSelectedIndex, value, nameof(HideSelectedIndex));
			}
		}

		public int InternetCleanerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _internetCleanerSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The tool id is fixed per property and used both for the wizard event payload and
				// for hiding.
				ToolEnum tool = ToolEnum.InternetCleaner;
				if (value == 0)
				{
					// Choosing 0 opens the tool's wizard by publishing WizardSelectedEvent with
					// the tool's enum value as an int.
					EventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					// Choosing 1 shows the hide dialog; HideHomePageToolId tells it which tile to
					// hide, e.g. (int)ToolEnum.InternetCleaner here.
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				// Any other value, including -1, skips both branches and only resets and notifies,
				// so the getter always reads -1 after a set.
				_internetCleanerSelectedIndex = -1;
				// Notifying after the reset makes the bound menu drop its selection, letting the
				// user pick the same item again.
				OnPropertyChanged(() => InternetCleanerSelectedIndex);
			}
		}

		public int WindowsCleanerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _windowsCleanerSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.WindowsCleaner;
				if (value == 0)
				{
					// Same wizard path as InternetCleanerSelectedIndex, with
					// ToolEnum.WindowsCleaner as the payload.
					EventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_windowsCleanerSelectedIndex = -1;
				OnPropertyChanged(() => WindowsCleanerSelectedIndex);
			}
		}

		public int RegistryCleanerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _registryCleanerSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.RegistryCleaner;
				if (value == 0)
				{
					// Registry cleaner also opens through WizardSelectedEvent; only the tool value
					// differs.
					EventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_registryCleanerSelectedIndex = -1;
				OnPropertyChanged(() => RegistryCleanerSelectedIndex);
			}
		}

		public int MemoryDefragSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _memoryDefragSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.MemoryDefrag;
				if (value == 0)
				{
					// Memory defrag does not use the wizard; it displays its own view, passing its
					// selected event and 1 in the ViewContext.
					AppContext.DisplayView(new ViewContext(SMConstants.MemoryMechanicViewName, "", EventAggregator.GetEvent<MemoryMechanicSelectedEvent>(), 1), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_memoryDefragSelectedIndex = -1;
				OnPropertyChanged(() => MemoryDefragSelectedIndex);
			}
		}

		public int PrivacyShieldSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _privacyShieldSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.PrivacyShield;
				if (value == 0)
				{
					// Privacy shield opens its view the same way, with its own view name and
					// event.
					AppContext.DisplayView(new ViewContext(SMConstants.PrivacyShieldViewName, "", EventAggregator.GetEvent<PrivacyShieldSelectedEvent>(), 1), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_privacyShieldSelectedIndex = -1;
				OnPropertyChanged(() => PrivacyShieldSelectedIndex);
			}
		}

		public int DiskDefragSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _diskDefragSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.DiskDefrag;
				if (value == 0)
				{
					// This tile uses DisplayFullView instead of DisplayView, opening the program
					// accelerator view with 0 in the ViewContext.
					AppContext.DisplayFullView(new ViewContext(SMConstants.ProgramAcceleratorViewName, "", EventAggregator.GetEvent<ProgramAcceleratorSelectedEvent>(), 0), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_diskDefragSelectedIndex = -1;
				OnPropertyChanged(() => DiskDefragSelectedIndex);
			}
		}

		public int RepairBrokenInternetIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _repairBrokenInternetIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.RepairBrokenInternet;
				if (value == 0)
				{
					// Choosing 0 starts the repair at once through StartRepair instead of opening
					// a view or wizard.
					StartRepair(tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_repairBrokenInternetIndex = -1;
				OnPropertyChanged(() => RepairBrokenInternetIndex);
			}
		}

		public int NetBoosterSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _netBoosterSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.NetBooster;
				if (value == 0)
				{
					// Net booster follows the wizard path, publishing its ToolEnum value.
					EventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_netBoosterSelectedIndex = -1;
				OnPropertyChanged(() => NetBoosterSelectedIndex);
			}
		}

		public int SecurityOptimizerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _securityOptimizerSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.SecurityOptimizer;
				if (value == 0)
				{
					// Security optimizer follows the wizard path as well.
					EventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}
				_securityOptimizerSelectedIndex = -1;
				OnPropertyChanged(() => SecurityOptimizerSelectedIndex);
			}
		}

		public int StartupOptimizerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _startupOptimizerSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					// Both startup optimizer tiles open the same view; this one passes 2 in the
					// ViewContext, the recommendation tile passes 1.
					AppContext.DisplayView(new ViewContext(SMConstants.StartupOptimizerViewName, "", EventAggregator.GetEvent<StartupOptimizerSelectedEvent>(), 2), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					// The enum value is cast inline here since no local tool variable is declared.
					HideHomePageToolId = (int)ToolEnum.StartupOptimizer;
				}
				_startupOptimizerSelectedIndex = -1;
				OnPropertyChanged(() => StartupOptimizerSelectedIndex);
			}
		}

		public int StartupOptimizerRecommendationSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _startupOptimizerRecommendationSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					// Same view as StartupOptimizerSelectedIndex, with 1 in the ViewContext and
					// its own hide id below.
					AppContext.DisplayView(new ViewContext(SMConstants.StartupOptimizerViewName, "", EventAggregator.GetEvent<StartupOptimizerSelectedEvent>(), 1), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)ToolEnum.StartupOptimizerRecommendation;
				}
				_startupOptimizerRecommendationSelectedIndex = -1;
				OnPropertyChanged(() => StartupOptimizerRecommendationSelectedIndex);
			}
		}

		public int ActiveCareSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _activeCareSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					// Active care opens its view with 4 as the ViewContext's final argument.
					AppContext.DisplayView(new ViewContext(SMConstants.ActiveCareViewName, "", EventAggregator.GetEvent<ActiveCareSelectedEvent>(), 4), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					HideHomePageToolId = (int)ToolEnum.ActiveCare;
				}
				_activeCareSelectedIndex = -1;
				OnPropertyChanged(() => ActiveCareSelectedIndex);
			}
		}

		public int OptiCoreSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _optiCoreSelectedIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					// The OptiCore tile opens the LBRealTime view with its selected event and 11
					// in the ViewContext.
					AppContext.DisplayView(new ViewContext(SMConstants.LBRealTimeViewName, "", EventAggregator.GetEvent<LBRealTimeSelectedEvent>(), 11), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					// Hiding records ToolEnum.OptiCore even though the view opened above is named
					// LBRealTime.
					HideHomePageToolId = (int)ToolEnum.OptiCore;
				}
				_optiCoreSelectedIndex = -1;
				OnPropertyChanged(() => OptiCoreSelectedIndex);
			}
		}
	}
}
