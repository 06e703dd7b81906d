/*
 * Holds the product-tile, license and summary-text state of a bindable dashboard view model, as
 * one part of a partial class. Several integer index properties act as one-shot triggers: setting
 * 0 opens the hide dialog for a fixed tool id, and the index is then put back to -1 with a change
 * notification. EntitlementChangedEventHandler rebuilds the expiry texts and the upgrade,
 * activate, reactivate and fix flags from EntitlementController, where later steps override
 * earlier ones. SummaryViewModelUpdateEvent turns the problem, recommendation and startup counts
 * into singular or plural display strings. The remaining private methods only forward to other
 * members of the class.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using SystemMechanic.Dashboard;
using SMCommon;
using Task = System.Threading.Tasks.Task;

namespace SystemMechanic.Dashboard
{
	public partial class OverviewViewModel : BindableBase
	{
		/// <summary>
		/// One-shot trigger: a value of 0 shows the hide dialog and records the TuneUp tool id in
		/// HideHomePageToolId; any other value only resets. After any set, the getter returns -1.
		/// </summary>
		public int MKSelectedIndex
		{
			get { return _tuneUpProductInstallIndex; }
			set
			{
				var tool = ToolEnum.Tool_TuneUpUtilities;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				// Stores -1 instead of value and raises the notification, so the binding gets the
				// cleared index back and picking entry 0 again is once more a change that reaches
				// this setter.
				_tuneUpProductInstallIndex = -1;
				this.OnPropertyChanged(() => MKSelectedIndex);
			}
		}

		/// <summary>
		/// Same trigger pattern as MKSelectedIndex, but for the free TuneUp tool id.
		/// </summary>
		public int MKFreeSelectedIndex
		{
			get { return _tuneUpFreeProductInstallIndex; }
			set
			{
				var tool = ToolEnum.Tool_TuneUpUtilitiesFree;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				_tuneUpFreeProductInstallIndex = -1;
				this.OnPropertyChanged(() => MKFreeSelectedIndex);
			}
		}

		/// <summary>
		/// Same trigger pattern, for the System Shield install tool id.
		/// </summary>
		public int SystemShieldInstallIndex
		{
			get { return _systemShieldInstallIndex; }
			set
			{
				var tool = ToolEnum.Tool_SystemShield_install;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				_systemShieldInstallIndex = -1;
				this.OnPropertyChanged(() => SystemShieldInstallIndex);
			}
		}

		public int MissingAVSelectedIndex
		{
			get { return _missingAVSelectedIndex; }
			set
			{
				// The tool id is already an int here, so the cast below leaves the value
				// unchanged.
				var tool = (int)ToolEnum.Tool_MissingAVInstall;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				_missingAVSelectedIndex = -1;
				this.OnPropertyChanged(() => MissingAVSelectedIndex);
			}
		}

		public int AVDefsOutOfDateSelectedIndex
		{
			get { return _aVDefsOutOfDateSelectedIndex; }
			set
			{
				var tool = (int)ToolEnum.Tool_AVDefsOutOfDateUpdate;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				_aVDefsOutOfDateSelectedIndex = -1;
				this.OnPropertyChanged(() => AVDefsOutOfDateSelectedIndex);
			}
		}

		/// <summary>
		/// Same trigger pattern, using the Tool_MaliciousAVInstall id.
		/// </summary>
		public int UninstallAVSelectedIndex
		{
			get { return _uninstallAVSelectedIndex; }
			set
			{
				var tool = (int)ToolEnum.Tool_MaliciousAVInstall;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				_uninstallAVSelectedIndex = -1;
				this.OnPropertyChanged(() => UninstallAVSelectedIndex);
			}
		}

		public string ActivateButtonText
		{
			get { return _activateButtonText; }
			set { this.SetProperty(ref _activateButtonText, value, () => ActivateButtonText); }
		}

		public bool IsLicenseAbused
		{
			get { return _isLicenseAbused; }
			set { this.SetProperty(ref _isLicenseAbused, value, () => IsLicenseAbused); }
		}

		public string ErrorCodeText
		{
			get { return _errorCodeText; }
			set
			{
				this.SetProperty(ref _errorCodeText, value, () => ErrorCodeText);
			}
		}

		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				this.SetProperty(ref _errorMessage, value, () => ErrorMessage);
			}
		}

		public string ErrorMessageSuggestion
		{
			get { return _errorMessageSuggestion; }
			set
			{
				this.SetProperty(ref _errorMessageSuggestion, value, () => ErrorMessageSuggestion);
			}
		}
		public bool IsPrivacyGuardianInstalled
		{
			get { return _isPrivacyGuardianInstalled; }
			set
			{
				SetProperty(ref _isPrivacyGuardianInstalled, value, () => IsPrivacyGuardianInstalled);
			}
		}

		public bool IsByePassFreeInstalled
		{
			get { return _isByePassFreeInstalled; }
			set { SetProperty(ref _isByePassFreeInstalled, value, () => IsByePassFreeInstalled); }
		}

		public bool IsByePassInstalled
		{
			get { return _isByePassInstalled; }
			set { SetProperty(ref _isByePassInstalled, value, () => IsByePassInstalled); }
		}

		public bool IsPrivacyGuardianFreeInstalled
		{
			get { return _isPrivacyGuardianFreeInstalled; }
			set { SetProperty(ref _isPrivacyGuardianFreeInstalled, value, () => IsPrivacyGuardianFreeInstalled); }
		}

		/// <summary>
		/// Same trigger pattern, for the Privacy Guardian install tool id; the free edition follows
		/// below.
		/// </summary>
		public int PrivacyGuardianInstallIndex
		{
			get { return _privacyGuardianInstallIndex; }
			set
			{
				var tool = ToolEnum.Tool_PrivacyGuardian_install;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				_privacyGuardianInstallIndex = -1;
				this.OnPropertyChanged(() => PrivacyGuardianInstallIndex);
			}
		}

		public int PrivacyGuardianFreeInstallIndex
		{
			get { return _privacyGuardianFreeInstallIndex; }
			set
			{
				var tool = ToolEnum.Tool_PrivacyGuardian_free_install;
				if (value == 0)
				{
					this.IsHideDialogVisible = true;
					HideHomePageToolId = (int)tool;
				}

				_privacyGuardianFreeInstallIndex = -1;
				this.OnPropertyChanged(() => PrivacyGuardianFreeInstallIndex);
			}
		}

		/// <summary>
		/// The timer tick only runs HandleAutomation; any scheduling is set up elsewhere.
		/// </summary>
		private void TimerCallback_StartAnalyzeAutomator()
		{
			HandleAutomation();
		}

		/// <summary>
		/// Recomputes all license-related bindable state from EntitlementController. Flags and
		/// texts are first set to false or their defaults, so each call starts clean except
		/// ActivateButtonText, which is never reset here.
		/// </summary>
		private void EntitlementChangedEventHandler()
		{
			// The expiry is carried as a tick-count string and turned back into a date through
			// Utils.ConvertToDate further down.
			var expiryDate = EntitlementController.ExpirationDate.Ticks.ToString();
			this.ProductExpiry = EntitlementController.ExpirationDate.ToString();
			this.ServiceExpiryText = Resources.Expires;
			this.AddTimeText = Resources.Click_to_add_time_now;
			this.IsFixNow = false;
			this.IsActivateNow = false;
			this.IsReactivateNow = false;
			this.ShowUpgradeButton = false;
			this.ShowUpgradeFreeButton = false;
			this.OrangeTrialExpiryInfo = false;
			this.RedTrialExpiryInfo = false;
			this.ShowSubscriptionInfo = EntitlementController.IsSNValid;

			// Trial colour: Yellow gives orange, Red and Expired give red, and Expired also shows
			// the trial-expired text. Any other reminder value leaves both colours false.
			if (EntitlementController.IsTrialState)
			{
				this.AddTimeText = Resources.Upgrade_now;
				switch (EntitlementController.TrialReminder)
				{
					case TrialReminderState.Yellow:
						this.OrangeTrialExpiryInfo = true;
						this.RedTrialExpiryInfo = false;
						break;

					case TrialReminderState.Red:
						this.OrangeTrialExpiryInfo = false;
						this.RedTrialExpiryInfo = true;
						break;

					case TrialReminderState.Expired:
						this.OrangeTrialExpiryInfo = false;
						this.RedTrialExpiryInfo = true;
						this.ServiceExpiryText = Resources.Trial_expired;
						this.AddTimeText = Resources.Upgrade_now;
						break;
				}
			}

			// Only the first matching branch runs. An expired service wins over the component
			// being Available, which wins over a missing serial number, which wins over a serial
			// number with an empty ProductExpiry.
			if (EntitlementController.IsServiceExpired)
			{
				this.ShowUpgradeButton = true;
				this.ShowUpgradeFreeButton = !EntitlementController.Repair;
				this.ServiceExpiryText = Resources.Service_Expired;
				// Reactivation is offered only when repair is not already selected.
				this.IsReactivateNow = !this.IsRepairSelected;
				AddTimeText = Resources.Re_Activate_Now_ForExpired;
				this.ActivateButtonText = Resources.Re_activate;
			}
			else if (EntitlementController.SystemMechanic.State == ComponentState.Available)
			{
				this.ShowUpgradeButton = true;
				this.ServiceExpiryText = "";
				this.ProductExpiry = "";
                this.AddTimeText = Resources.Upgrade_now;
                this.ActivateButtonText = Resources.Upgrade;
                // Within the Available case, activation is requested only when the license is
                // missing or damaged.
                if ( EntitlementController.LicenseState == LicenseState.MissingOrDamaged )
                {
                    this.IsActivateNow = true;
                }
            }
			else if (!EntitlementController.IsSerialNumberExist)
			{
				this.ServiceExpiryText = "";
				this.ProductExpiry = "";
				this.AddTimeText = "";
				this.IsActivateNow = true;
			}
			else if (EntitlementController.IsSerialNumberExist && String.IsNullOrEmpty(this.ProductExpiry))
			{
				this.ServiceExpiryText = Resources.ServiceStatus;
				this.AddTimeText = "";
				this.ProductExpiry = Resources.Ongoing;
			}

			if (!String.IsNullOrEmpty(expiryDate))
			{
				var date = Utils.ConvertToDate(expiryDate);
				// A date more than 50 years beyond the current year, or in year 1900 or earlier
				// (such as DateTime.MinValue), is treated as having no real expiry. It hides the
				// subscription info and shows the Ongoing status instead.
				if ((date.Year - Utils.DateTimeNow.Year) > 50 || date.Year <= 1900)
				{
					this.ShowSubscriptionInfo = false;
					this.ServiceExpiryText = Resources.ServiceStatus;
					this.AddTimeText = "";
					this.ProductExpiry = Resources.Ongoing;
				}
			}
			// Prevents an expiry label from showing without a date next to it.
			if (String.IsNullOrEmpty(this.ProductExpiry))
			{
				ServiceExpiryText = "";
			}
			// A pending activation turns off repair, and this feeds the IsScanOrExpired result
			// below.
			if (this.IsActivateNow)
			{
				this.IsRepairAllowed = false;
			}

			// For example, repair allowed with no upgrade button gives false, and either repair
			// disallowed or an upgrade shown gives true.
			this.IsScanOrExpired = !this.IsRepairAllowed || this.ShowUpgradeButton;

			// When no action flag was set above, LicenseState picks one. Expiring or Expired leads
			// to reactivate. MissingOrDamaged leads to reactivate with a serial number, to
			// activate when keyless, and to fix otherwise. Failing both, repair is selected if
			// allowed and the privacy-needs check has not completed.
			if (!this.IsRepairSelected && !this.IsRepairAll && 
				!this.IsReactivateNow && !this.IsFixNow && 
				!this.IsActivateNow)
			{
                if (EntitlementController.LicenseState == LicenseState.Expiring || EntitlementController.LicenseState == LicenseState.Expired )
                {
                    this.IsReactivateNow = true;
                }
                else if ( EntitlementController.LicenseState == LicenseState.MissingOrDamaged )
                {
                    if ( EntitlementController.IsSerialNumberExist )
                        this.IsReactivateNow = true;
                    else if ( EntitlementController.IsKeylessState )
                        this.IsActivateNow = true;
                    else
                    this.IsFixNow = true;
                }
				else if (this.IsRepairAllowed && !this.CheckAndComputeMyPrivacyNeedsCompleted)
				{
					this.IsRepairSelected = true;
                }
			}
            // ReactivateText depends on the problem count, but it is set only while no
            // ActivateButtonText exists, including one kept from an earlier call.
            if ( this.IsReactivateNow && string.IsNullOrEmpty ( this.ActivateButtonText ) )
            {
                if ( TotalProblems == 0 )
                    ReactivateText = Resources.Re_activate_now;
                else
                    ReactivateText = Resources.Reactivate_now_to_repair;
            }
		}

		private void InitializeCommands()
		{
			this.EventHandler();
		}

		/// <summary>
		/// Refreshing reruns the analysis rather than redrawing existing results.
		/// </summary>
		private void RefreshOverview()
		{
			this.RunAnalyze();
		}

		private void ShowOverviewScreen()
		{
			this.DisplayOverviewScreen();
		}

		private void ShowProblemsView()
		{
			this.DisplayProblemsScreen();
		}

		/// <summary>
		/// Returning has the same effect as ShowOverviewScreen.
		/// </summary>
		private void ReturnToOverviewScreen()
		{
			this.DisplayOverviewScreen();
		}

		private void AnalyzeNowRequested()
		{
			this.AnalyzeNowClick();
		}

        /// <summary>
        /// Resetting clears only the browser items; all other overview state stays.
        /// </summary>
        private void ResetOverview()
		{
            BrowsersItems.Clear();
		}

		/// <summary>
		/// Rebuilds the summary strings from the current counts; the issue tab shows when either
		/// problems or recommendations are nonzero.
		/// </summary>
		private void SummaryViewModelUpdateEvent()
		{
			this.IsIssueTabVisible = TotalProblems != 0 || TotalRecommendations != 0;
			LastAnalyzedMinutesAgo = ParseLastAnalyzed(Settings.UserData.LastAnalyzeRunTime);
			if (this.TotalProblems == 0)
			{
				// The format call has no arguments, so the template text is used as is.
				this.TotalProblemsText =
					string.Format(Resources.String_Template_HPT_No_issues_found);
				// Keeps the reactivate text in step with the problem count when the service has
				// expired.
				if (EntitlementController.IsServiceExpired)
				{
					this.ReactivateText = Resources.Re_activate_now;
				}
			}
			else
			{
				// For example, 1 problem uses Resources.issue and 3 problems use
				// Resources.Lowercase_issues, with the count placed into the issues-found
				// template.
				var issuesName = TotalProblems == 1 ? Resources.issue : Resources.Lowercase_issues;
				this.TotalProblemsText =
					string.Format(Resources.String_Template_HPT_issues_found, TotalProblems, issuesName);
				if (EntitlementController.IsServiceExpired)
				{
					this.ReactivateText = Resources.Reactivate_now_to_repair;
				}
			}

			// This first value is always replaced by one of the two branches below.
			this.TotalRecommendationsText = TotalRecommendations.ToString();
			// Zero recommendations give an empty string, so no recommendation text is shown.
			if (TotalRecommendations == 0)
			{
				this.TotalRecommendationsText = String.Empty;
			}
			else
			{
				var recommendationName = TotalRecommendations == 1 ? Resources.Recommendation : Resources.Recommendations;
				this.TotalRecommendationsText = string.Format(Resources.String_Template_HPT_recommendations, TotalRecommendations, recommendationName);
			}

			// The startup texts follow the same rule: an empty string at zero, otherwise a count
			// with "program" or "programs".
			if (this.StartupOptimizerIssueCount == 0)
			{
				this.StringTemplateHPTunnecessaryDangerousStartup = string.Empty;
			}
			else
			{
				var issuesName = StartupOptimizerIssueCount == 1 ? Resources.program : Resources.programs;
                StringTemplateHPTunnecessaryDangerousStartup = string.Format(Resources.String_Template_HPT_unnecessary_dangerous_startup, StartupOptimizerIssueCount, issuesName);
			}

			if (this.StartupOptimizerPotentialIssueCount == 0)
			{
				this.StringTemplateHPTpotentiallyUnwantedStartup = string.Empty;
			}
			else
			{
				var issuesName = StartupOptimizerPotentialIssueCount == 1 ? Resources.program : Resources.programs;
				StringTemplateHPTpotentiallyUnwantedStartup = string.Format(Resources.String_Template_HPT_potentially_unwanted_startup, StartupOptimizerPotentialIssueCount, issuesName);
			}
		}

		private void ShowProblemsScreen()
		{
			this.DisplayProblemsScreen();
		}

		private void ShowHintsScreen()
		{
			this.ShowHideHints();
		}

		/// <summary>
		/// The toggle button's click starts the startup optimizer; it does not flip any flag here.
		/// </summary>
		private void ToggleAutoFixButtonClick()
		{
			this.StartStartupOptimizer();
		}

	}
}
