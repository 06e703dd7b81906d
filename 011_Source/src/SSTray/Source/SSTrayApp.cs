/*
 * Tray-only application context: it checks the license, loads the tray icons, and keeps the check
 * marks and enabled states of its protection, filter, boost and care items in step with settings,
 * license, engine and install events. Protection is switched by relaunching this executable
 * elevated, unless another antivirus is registered. Product commands recheck the license and fall
 * back to the upgrade page. Detections go to one reused SSVirusAlert window, and culture is
 * reapplied on each thread that updates text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Media.Animation;
using PrivacyCore.Models.Helpers;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Resources;
using talnenia.Resources.Resources;
using talnenia.SDKModels;
using SM.SystemShield;
using SM.SystemShield.ViewModels;
using SMCommon;
using ActiveProtection = SM.SystemShield.ActiveProtection;

namespace talnenia.SSTray
{
	public partial class SSTrayApp : ApplicationContext
	{
		#region  *** Fields ***
		private NotifyIcon trayIcon;
		private ContextMenuStrip trayMenu;

		private Icon EnabledIcon;
		private Icon DisabledIcon;
		private Icon SMUDIcon;

		ActiveProtection activeProtection;
		SSVirusAlert m_alert = null;
		ConflictingAV m_conflictDlg = null;

		System.Timers.Timer aTimer;
		System.Timers.Timer pgNotifyTimer;

		private ToolStripMenuItem m_menuPGFilter;
		private ToolStripMenuItem m_menuProtection;
		private ToolStripMenuItem m_menuBoost;
		private ToolStripMenuItem m_menuAC;

		/// <summary>
		/// An excluded-services value of exactly "*" keeps the boost menu item disabled; any other
		/// value allows boosting.
		/// </summary>
		public bool CanBoostEnergy => !Settings.ToolData.EBExcludedServices.Equals("*");

		private EnergyBoosterAgent m_EBooster;
		#endregion

		#region  *** Properties ***
		#endregion

		#region  *** Initialization ***
		public SSTrayApp()
		{
			CommonUtil.Log("SSTray app start");
		
			// Timer callbacks run on thread-pool threads and update menu items and the tray icon
			// directly; turning this check off stops WinForms from throwing for those cross-thread
			// accesses.
			Control.CheckForIllegalCrossThreadCalls = false;

			Application.ApplicationExit += ApplicationExitHandler;
			// License initialization gets one retry after a three-second pause; if both attempts
			// fail the process exits with the license-failure code before any icon or menu exists.
			if (!EntitlementController.Initialize())
			{
				Thread.Sleep(3000);
				if (!EntitlementController.Initialize())
				{
					Environment.Exit(ExitCode.LicenseFailure);
				}
			}

			EnabledIcon = new System.Drawing.Icon(Properties.Resources.ss, 64, 64);
			DisabledIcon = new System.Drawing.Icon(Properties.Resources.ssDisabled, 64, 64);
			SMUDIcon = new System.Drawing.Icon(Properties.Resources.smud, 64, 64);

			InitEnergyBooster();
			InitUI();
			((BaseSettings)Settings.UserData).Updated += OnUserSettingsUpdated;
			((BaseSettings)Settings.ToolData).Updated += OnToolDataUpdated;
			EntitlementController.EntitlementUpdated += EntitlementUpdated;

			PGEngine.Instance.FilterStateChanged += OnPGFilterStateChanged;
			SystemShieldUtil.SystemShieldInstalled += SSInstallationChanged;
			SystemShieldUtil.SystemShieldUninstalled += SSInstallationChanged;
		}

		/// <summary>
		/// Analyze runs right away, while m_menuBoost may still be null, so each booster handler
		/// below checks the menu item before touching it.
		/// </summary>
		private void InitEnergyBooster()
		{
			m_EBooster = new EnergyBoosterAgent();
			m_EBooster.ActionStarted += OnEBoosterActionStarted;
			m_EBooster.ActionFinished += OnEBoosterActionFinished;
			m_EBooster.ActionUpdate += OnEBoosterActionUpdate;
			m_EBooster.Analyze();
		}

		private void UpdateEBoosterMenu()
		{
			if (m_menuBoost != null)
			{
				m_menuBoost.Checked = m_EBooster.IsBoosted;
				m_menuBoost.Enabled = CanBoostEnergy;
			}
		}

		private void OnEBoosterActionStarted()
		{
			if (m_menuBoost != null)
			{
				// The item stays greyed out while a boost action runs, so the menu can't start
				// another toggle; finishing re-enables it subject to CanBoostEnergy.
				m_menuBoost.Enabled = false;
			}
		}
		private void OnEBoosterActionFinished()
		{
			if (m_menuBoost != null)
			{
				m_menuBoost.Enabled = CanBoostEnergy;
			}
		}
		private void OnEBoosterActionUpdate()
		{
			UpdateEBoosterMenu();
		}

		private void UpdateACMenu()
		{
			if (m_menuAC != null)
			{
				// For the Privacy Guardian application id only its AC option counts; for any other
				// id the item is enabled when at least one of the seven care options is on.
				if (EntitlementController.AppId.Equals(ApplicationConstants.PG_ApplicationId))
				{
					m_menuAC.Enabled = Settings.UserData.IsPrivacyGuardianAC;
				}
				else
				{
					m_menuAC.Enabled =
						Settings.UserData.IsPrivacyGuardianAC ||
						Settings.UserData.IsOnDemandBoost ||
						Settings.UserData.IsPCCleanupRegistry ||
						Settings.UserData.IsPCCleanupInternet ||
						Settings.UserData.IsPCCleanupWindows ||
						Settings.UserData.IsOptimizeStartup ||
						Settings.UserData.IsOptimizeSystemDrive;
				}
			}
		}

		private void SSInstallationChanged()
		{
			InitUI();
		}

		private void EntitlementUpdated()
		{
			// Losing the Privacy Guardian entitlement switches the filter off before the menus are
			// rebuilt.
			if (!EntitlementController.IsPrivacyGuardian)
			{
				PGEngine.Instance.ActivateFilter = false;
			}
			InitUI();
		}

		private void OnPGFilterStateChanged()
		{
			// Culture is reapplied on the thread raising the event before the menu item is
			// updated.
			ResetLanguage();
			if (m_menuPGFilter != null)
			{
				m_menuPGFilter.Checked = PGEngine.Instance.ActivateFilter;
			}
		}

		private void NavigateToUpgradePage()
		{
			CommonUtil.StartBrowserProcess(EntitlementController.GetUpgradeUrl());
			// After the browser opens, the tray keeps running only while some product is still
			// valid; otherwise it disposes itself and exits with the service-expired code, so any
			// unlicensed menu command can end the process.
			if (EntitlementController.IsAnyProductValid()) return;
			Dispose(true);
			Environment.Exit(ExitCode.ServiceExpired);
		}

		private void InitializePGFilter()
		{
			if (Settings.UserData.PGFilterAutostart)
			{
				PGEngine.Instance.ActivateFilter = true;
			}
		}

		private void SetPGNotifyTimer()
		{
			// Create a timer with 10 seconds interval.
			pgNotifyTimer = new System.Timers.Timer(10000);
			// Hook up the Elapsed event for the timer.
			pgNotifyTimer.Elapsed += OnPGNotifyTimedEvent;
			pgNotifyTimer.AutoReset = true;
			pgNotifyTimer.Enabled = true;
		}

		private void OnPGNotifyTimedEvent(Object source, ElapsedEventArgs e)
		{
			UpdateTrackingData();
		}

		private void ShowNotification(string title, string text)
		{
			trayIcon.BalloonTipTitle = title;
			trayIcon.BalloonTipText = text;
			trayIcon.ShowBalloonTip(5000);
		}

		private int lastFingerprintChangesCount = 0;
		private int lastCookiesClearedCount = 0;
		private List<Obfuscations> Fingerprints;
		private void UpdateTrackingData()
		{
			if (!Settings.UserData.PGNotificationsEnabled)
			{
				return;
			}

			ResetLanguage();
			int cookiesClearedCount = 0;
			// A balloon is shown only when the count rises above the last one announced, and that
			// count is then remembered so the same total is not announced twice.
			if (cookiesClearedCount > lastCookiesClearedCount)
			{
				string text = string.Format(Resources.Resources.Resources.You_have_cleared_cookies_this_week, cookiesClearedCount);
				ShowNotification(Resources.Resources.Resources.Privacy_Guardian, text);
				lastCookiesClearedCount = cookiesClearedCount;
			}
		}
		#endregion

		#region  === Menu and related methods ===

		#region  >>> System Tray Icon

		/// <summary>
		/// aTimer is created disabled and serves as a delayed refresh: OnPGChangeRealTime enables
		/// it, and five seconds later OnTimedEvent switches it off before updating the UI, so it
		/// fires once per toggle despite AutoReset.
		/// </summary>
		private void SetTimer()
		{
			// Create a timer with a five second interval.
			aTimer = new System.Timers.Timer(5000);
			// Hook up the Elapsed event for the timer. 
			aTimer.Elapsed += OnTimedEvent;
			aTimer.AutoReset = true;
			aTimer.Enabled = false;
		}

		private void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			aTimer.Enabled = false;
			UpdateUI();
		}

		public void CreateTrayIcon()
		{
			trayIcon = new NotifyIcon();
			trayIcon.Visible = true;
			trayIcon.Text = GetIconText();
			trayIcon.Icon = GetActualIcon();
			trayIcon.ContextMenuStrip = trayMenu;
			trayIcon.DoubleClick += new EventHandler(TrayIcon_DoubleClick);
			trayIcon.MouseClick += new MouseEventHandler(TrayIcon_Click);
		}

		private string GetIconText()
		{
			return EntitlementController.ProductName;
		}

		private void UpdateUI()
		{
			ResetLanguage();
			if (m_menuProtection != null)
			{
				// The check mark follows the engine's real-time protection flag rather than the
				// menu's own toggled state.
				m_menuProtection.Checked = activeProtection.RTPEnabled;
			}
			if (trayIcon != null)
			{
				trayIcon.Icon = GetActualIcon();
			}
		}

		/// <summary>
		/// Sets up specified language.
		/// </summary>
		private static void SetLanguage()
		{
			try
			{
				string languageName = Settings.AppData.Language;
				// An empty or missing language setting falls back to English; an unknown culture
				// name throws and is swallowed, leaving CultureManager.UICulture unchanged.
				if (string.IsNullOrEmpty(languageName))
				{
					languageName = "en";
				}

				CultureManager.UICulture = new CultureInfo(languageName);
			}
			catch
			{
			}
		}

		private void ResetLanguage()
		{
			// Both formatting and resource-lookup culture are set on the calling thread, because
			// each timer callback may run on a different pool thread that would otherwise use the
			// system default.
			Thread.CurrentThread.CurrentCulture = CultureManager.UICulture;
			Thread.CurrentThread.CurrentUICulture = CultureManager.UICulture;
		}
		#endregion

		/// <summary>
		/// When the application closes, this will remove the icon from the system tray immediately.
		/// </summary>
		/// <param name="e"></param>
		#pragma warning disable S2696
		protected virtual void OnApplicationExit(EventArgs e)
		{
			if (trayIcon != null)
			{
				trayIcon.Icon = null;
				trayIcon.Visible = false;
				trayIcon.Dispose();
			}
		}
		#pragma warning restore  S2696

		private void ApplicationExitHandler(object sender, EventArgs e)
		{
			OnApplicationExit(e);
		}
		/// <summary>
		/// Handles the Click event of the trayIcon control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void TrayIcon_Click(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// NotifyIcon opens its context menu only on right-click; calling its non-public
				// ShowContextMenu through reflection makes a left click open the same menu.
				MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
				mi.Invoke(trayIcon, null);
			}
		}

		/// <summary>
		/// Handles the DoubleClick event of the trayIcon control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void TrayIcon_DoubleClick(object sender, EventArgs e)
		{
			OpenSystemMechanic();
		}

		#region Event Handlers
		private void OnUserSettingsUpdated(object sender, bool b)
		{
			UpdateACMenu();
		}

		private void OnToolDataUpdated(object sender, bool b)
		{
			// The result model is refreshed only when it exists, and the boost item is then
			// re-evaluated against the possibly changed excluded services.
			m_EBooster?.ToolResultModel?.UpdateItems();
			UpdateEBoosterMenu();
		}

		private void OnRunActiveCare(object sender, EventArgs e)
		{
			CommonUtil.ExecuteProcess(Path.Combine(SMConstants.AppLocation, TalneniaFolderPaths.SystemMechanicExecutableName),
									  "/ActiveCare2 -f", false);
		}

		private void OnOpenSystemMechanic(object sender, EventArgs e)
		{
			OpenSystemMechanic();
		}

		private void OnOpenPrivacyGuardian(object sender, EventArgs e)
		{
			// ValidateLicense runs before each entitlement check so the flag reflects the current
			// license rather than the one loaded at startup.
			EntitlementController.ValidateLicense();
			if (EntitlementController.IsPrivacyGuardian)
			{
				CommonUtil.OpenSMApp(SMConstants.AVDisplayPG);
			}
			else
			{
				NavigateToUpgradePage();
			}
		}

		private void OnOpenMalwareKiller(object sender, EventArgs e)
		{
			EntitlementController.ValidateLicense();
			if (EntitlementController.IsMalwareKiller)
			{
				CommonUtil.OpenSMApp(SMConstants.AVDisplayMK);
			}
			else
			{
				NavigateToUpgradePage();
			}
		}

		private void OnOpen(object sender, EventArgs e)
		{
			EntitlementController.ValidateLicense();
			if (EntitlementController.IsSystemShield)
			{
				CommonUtil.OpenSMApp(SMConstants.AVDisplaySS);
			}
			else
			{
				NavigateToUpgradePage();
			}
		}

		private void OnExit(object sender, EventArgs e)
		{
			// Hiding the icon first removes it from the notification area before Environment.Exit
			// ends the process.
			trayIcon.Visible = false;
			Environment.Exit(0);
		}

		private void OnConfigure(object sender, EventArgs e)
		{
			EntitlementController.ValidateLicense();
			if (EntitlementController.IsSystemShield)
			{
				CommonUtil.OpenSMApp(SMConstants.AVDisplaySSSettings);
			}
			else
			{
				NavigateToUpgradePage();
			}
		}

		private void OnScan(object sender, EventArgs e)
		{
			EntitlementController.ValidateLicense();
			if (EntitlementController.IsSystemShield)
			{
				CommonUtil.OpenSMApp(SMConstants.AVDisplaySSScan);
			}
			else
			{
				NavigateToUpgradePage();
			}
		}

		private void UpdateWSCStatus()
		{
			if (activeProtection != null)
			{
				try
				{
					string args;
					// Protection is toggled by a second, elevated copy of this executable:
					// currently on sends /disable, currently off sends /enable, which
					// Program.HandleCommandLine applies to the engine and Security Center.
					if (activeProtection.RTPEnabled )
					{
						args = "/disable";
					}
					else
					{
						// check if other virus or antispyware company is registered
						string strConflicting = WscApi.GetConflictingAVorAS();
						// Enabling is refused while another antivirus or antispyware product is
						// registered; a new ConflictingAV window lists them, replaces any earlier
						// one in m_conflictDlg, and no process is started.
						if (!string.IsNullOrEmpty(strConflicting))
						{
							m_conflictDlg = new ConflictingAV(this, strConflicting);
							m_conflictDlg.Show();
							return;
						}
						args = "/enable";
					}
					var proc = new ProcessStartInfo();
					proc.UseShellExecute = true;
					proc.FileName = Process.GetCurrentProcess().MainModule.FileName;
					proc.Arguments = args;
					proc.Verb = "runas";
					Process.Start(proc);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			}
		}

		/// <summary>
		/// Handles the Click event of the menuProtection object.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnChangeRealTime(object sender, EventArgs e)
		{
			
			if (EntitlementController.IsSystemShield)
			{
				UpdateWSCStatus();
				UpdateUI();
			}
			else
			{
				NavigateToUpgradePage();
			}
		}

		private void OnDemandBoost(object sender, EventArgs e)
		{
			if (m_EBooster.IsBoosted)
			{
				m_EBooster.Disable();
			}
			else
			{
				m_EBooster.Enable();
			}
		}

		private void OnPGChangeRealTime(object sender, EventArgs e)
		{
			PGEngine.Instance.ActivateFilter = !PGEngine.Instance.ActivateFilter;
			// The menu is not refreshed here; aTimer refreshes it once, five seconds later.
			aTimer.Enabled = true;
		}
		#endregion

		protected override void Dispose(bool isDisposing)
		{
			// activeProtection is released on both dispose paths, while the tray icon is disposed
			// only when called with isDisposing true.
			if (activeProtection != null)
			{
				activeProtection.Dispose();
			}
			else return;
			if (isDisposing)
			{
				if (trayIcon != null)
				{
					trayIcon.Visible = false;
					trayIcon.Dispose();
				}
			}
			base.Dispose(isDisposing);
		}
		#endregion

		private void SettingChange()
		{
			UpdateUI();
		}

		public void CloseConflictDlg()
		{
			// The conflict window is hidden, not closed, and stays referenced in m_conflictDlg
			// until UpdateWSCStatus replaces it.
			m_conflictDlg.Hide();
		}
		private int VirusDetected(SSModel ssModel)
		{
			CommonUtil.Log($"SSTray Virus detected: {ssModel.DetectName},{ssModel.FileName}, {ssModel.ActionTaken}");
			// The alert appears only while the user setting allows it; the detection is logged
			// either way.
			if (Settings.UserData.SSDisplayMessageInfectionFoundIsChecked)
			{
				// A single alert window is created lazily and reused; each detection overwrites
				// the details it shows, so only the latest one is visible.
				if (m_alert == null)
				{
					m_alert = new SSVirusAlert(this);
				}
				m_alert.AddModel(ssModel);
				m_alert.Show();
			}
			return 0;
		}

		public void CloseAlert()
		{
			if(m_alert != null)
				m_alert.Hide();
		}
	}
}
