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
			Settings.UserData.DisplaySummaryAfterRepair = !IsDisplaySummaryOption;
			DisplayRepairSummary = false;
			GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<OverviewSelectedEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HistoryCommandClick()
		{
			AppContext.DisplayView(new ViewContext("HistoryView", "", null, 0), true);
			GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<HistorySelectedEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PCStatusCommandClick()
		{
			GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<IntelliStatusSelectedEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LearnAboutAVClick()
		{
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
			string filePath = Path.Combine(SMConstants.AppLocation, SMConstants.SystemShieldDefsExecutableName);
			CommonUtil.ExecuteProcess(filePath, TaskSchedulerConstants.AVDefs, true, 5);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NavToAVScreenClick()
		{
			AppContext.DisplayView(new ViewContext(SMConstants.NavToViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<AntiMalwareProSelectedEvent>(), 0), true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LicenseAbusedOKClick()
		{
			IsLicenseAbused = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAVDefsUpdate(int id)
		{
			if (Controller.IsDashBoardDisplayed)
			{
				DisplayResult();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallSSClick()
		{
			GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<InstallSystemShieldEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeepScanClick()
		{
			DashboardSettings.SetProfile(DashboardSettings.DeepScanProfile);
			AnalyzeNowClick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QuickScanClick()
		{
			DashboardSettings.SetProfile(DashboardSettings.QuickScanProfile);
			AnalyzeNowClick();
		}

		public int HideSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ONNODGHMKLPFJLLHKBOFJIFBJKIAEMGKNMHA;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetProperty(ref ONNODGHMKLPFJLLHKBOFJIFBJKIAEMGKNMHA, value, nameof(HideSelectedIndex));
			}
		}

		public int InternetCleanerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return JHIELHNBEPGFELBENLEMKMMEAAMNJAMJIJDM;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.InternetCleaner;
				if (value == 0)
				{
					GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				JHIELHNBEPGFELBENLEMKMMEAAMNJAMJIJDM = -1;
				OnPropertyChanged(() => InternetCleanerSelectedIndex);
			}
		}

		public int WindowsCleanerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return JLLHFJHMDCJCLHKCJKDDGLPJMDAGGMHNEMGL;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.WindowsCleaner;
				if (value == 0)
				{
					GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				JLLHFJHMDCJCLHKCJKDDGLPJMDAGGMHNEMGL = -1;
				OnPropertyChanged(() => WindowsCleanerSelectedIndex);
			}
		}

		public int RegistryCleanerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ACAFMELBFBNPLMOPLODDOLCBHICJHAMJPDNI;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.RegistryCleaner;
				if (value == 0)
				{
					GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				ACAFMELBFBNPLMOPLODDOLCBHICJHAMJPDNI = -1;
				OnPropertyChanged(() => RegistryCleanerSelectedIndex);
			}
		}

		public int MemoryDefragSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return PCFBNNFJBGAIEIFEAOLEGHKDINEBPFDLKCNO;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.MemoryDefrag;
				if (value == 0)
				{
					AppContext.DisplayView(new ViewContext(SMConstants.MemoryMechanicViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<MemoryMechanicSelectedEvent>(), 1), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				PCFBNNFJBGAIEIFEAOLEGHKDINEBPFDLKCNO = -1;
				OnPropertyChanged(() => MemoryDefragSelectedIndex);
			}
		}

		public int PrivacyShieldSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return EAPNHMPBCDBBMLMMIOLDMMIAAPAOBALCELAF;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.PrivacyShield;
				if (value == 0)
				{
					AppContext.DisplayView(new ViewContext(SMConstants.PrivacyShieldViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<PrivacyShieldSelectedEvent>(), 1), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				EAPNHMPBCDBBMLMMIOLDMMIAAPAOBALCELAF = -1;
				OnPropertyChanged(() => PrivacyShieldSelectedIndex);
			}
		}

		public int DiskDefragSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return HCCAPADJHPDHLNKLEKPCJHFOMBBLOIODICAE;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.DiskDefrag;
				if (value == 0)
				{
					AppContext.DisplayFullView(new ViewContext(SMConstants.ProgramAcceleratorViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<ProgramAcceleratorSelectedEvent>(), 0), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				HCCAPADJHPDHLNKLEKPCJHFOMBBLOIODICAE = -1;
				OnPropertyChanged(() => DiskDefragSelectedIndex);
			}
		}

		public int RepairBrokenInternetIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return AHFKGHJDONPCGNOGAEKNBDEFDCMNDMNFAHCJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.RepairBrokenInternet;
				if (value == 0)
				{
					StartRepair(tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				AHFKGHJDONPCGNOGAEKNBDEFDCMNDMNFAHCJ = -1;
				OnPropertyChanged(() => RepairBrokenInternetIndex);
			}
		}

		public int NetBoosterSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FAPMAIFNMGAAIJOANKNOAHCCFDKDPLPGMLEM;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.NetBooster;
				if (value == 0)
				{
					GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				FAPMAIFNMGAAIJOANKNOAHCCFDKDPLPGMLEM = -1;
				OnPropertyChanged(() => NetBoosterSelectedIndex);
			}
		}

		public int SecurityOptimizerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ODNOJOINJMNABFPIKAEJBCHAGOLPFCLLPEAP;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ToolEnum tool = ToolEnum.SecurityOptimizer;
				if (value == 0)
				{
					GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<WizardSelectedEvent>().Publish((int)tool);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = (int)tool;
				}
				ODNOJOINJMNABFPIKAEJBCHAGOLPFCLLPEAP = -1;
				OnPropertyChanged(() => SecurityOptimizerSelectedIndex);
			}
		}

		public int StartupOptimizerSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ECPMPCIPGMKIPOLAFHIPMGGDBMGJGMCPAFAK;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					AppContext.DisplayView(new ViewContext(SMConstants.StartupOptimizerViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<StartupOptimizerSelectedEvent>(), 2), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = 90;
				}
				ECPMPCIPGMKIPOLAFHIPMGGDBMGJGMCPAFAK = -1;
				OnPropertyChanged(() => StartupOptimizerSelectedIndex);
			}
		}

		public int StartupOptimizerRecommendationSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return KLJPOHECFAPMHKKMDEHKGDHEBPHCNMEPOAMD;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					AppContext.DisplayView(new ViewContext(SMConstants.StartupOptimizerViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<StartupOptimizerSelectedEvent>(), 1), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = 8050;
				}
				KLJPOHECFAPMHKKMDEHKGDHEBPHCNMEPOAMD = -1;
				OnPropertyChanged(() => StartupOptimizerRecommendationSelectedIndex);
			}
		}

		public int ActiveCareSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GOOLDKPKDJLEPJEKCEAEEGJPFHNDHJALHGLF;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					AppContext.DisplayView(new ViewContext(SMConstants.ActiveCareViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<ActiveCareSelectedEvent>(), 4), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = 1;
				}
				GOOLDKPKDJLEPJEKCEAEEGJPFHNDHJALHGLF = -1;
				OnPropertyChanged(() => ActiveCareSelectedIndex);
			}
		}

		public int OptiCoreSelectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return BAGBIJIOOMELGLDGNEJBEPNPFKMDOFBBNPEK;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == 0)
				{
					AppContext.DisplayView(new ViewContext(SMConstants.LBRealTimeViewName, "", GHCLIANMNJIEDDJAKKAMCBKKNHLEJPAHFHLA.GetEvent<LBRealTimeSelectedEvent>(), 11), true);
				}
				else if (value == 1)
				{
					IsHideDialogVisible = true;
					FDIMKEHHGOALCHALNFENNHBKGKIFABNOMOCD = 470;
				}
				BAGBIJIOOMELGLDGNEJBEPNPFKMDOFBBNPEK = -1;
				OnPropertyChanged(() => OptiCoreSelectedIndex);
			}
		}
	}
}
