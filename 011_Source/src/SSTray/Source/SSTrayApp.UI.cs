using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using talnenia.Common;
using talnenia.Controller;
using talnenia.SDKModels;
using SMCommon;
using ActiveProtection = SM.SystemShield.ActiveProtection;

namespace talnenia.SSTray
{
	public partial class SSTrayApp
	{
		#region  *** User interface ***

		/// <summary>
		/// Starts the real-time protection and builds the tray menu for the current entitlements.
		/// Runs again when the entitlements change or SystemShield is installed or removed.
		/// </summary>
		private void InitUI()
		{
			SetLanguage();
			ResetLanguage();

			if (aTimer == null)
			{
				SetTimer();
				SetPGNotifyTimer();
				if (EntitlementController.IsPrivacyGuardian)
				{
					InitializePGFilter();
				}
			}

			// real-time detections of the engine reach VirusDetected, its setting changes SettingChange
			if (activeProtection != null)
			{
				activeProtection.Dispose();
			}
			activeProtection = new ActiveProtection();
			activeProtection.Init(VirusDetected, SettingChange);

			trayMenu = new ContextMenuStrip();
			trayMenu.Items.Add(new ToolStripMenuItem("Open System Mechanic", SMUDIcon.ToBitmap(), OnOpenSystemMechanic));
			trayMenu.Items.Add(new ToolStripSeparator());

			trayMenu.Items.Add(new ToolStripMenuItem("Open System Shield", EnabledIcon.ToBitmap(), OnOpen));
			trayMenu.Items.Add(new ToolStripMenuItem(Resources.Resources.Resources.Scan, null, OnScan));
			trayMenu.Items.Add(new ToolStripMenuItem("Configure System Shield", null, OnConfigure));
			m_menuProtection = new ToolStripMenuItem(Resources.Resources.Resources.SS_RealTimeProtection, null, OnChangeRealTime);
			trayMenu.Items.Add(m_menuProtection);
			trayMenu.Items.Add(new ToolStripSeparator());

			trayMenu.Items.Add(new ToolStripMenuItem("Open " + Resources.Resources.Resources.Privacy_Guardian, null, OnOpenPrivacyGuardian));
			m_menuPGFilter = new ToolStripMenuItem(Resources.Resources.Resources.Privacy_Guardian + " filter", null, OnPGChangeRealTime);
			m_menuPGFilter.Checked = PGEngine.Instance.ActivateFilter;
			m_menuPGFilter.Visible = EntitlementController.IsPrivacyGuardian;
			trayMenu.Items.Add(m_menuPGFilter);
			trayMenu.Items.Add(new ToolStripMenuItem("Open Malware Killer", null, OnOpenMalwareKiller));
			trayMenu.Items.Add(new ToolStripSeparator());

			m_menuBoost = new ToolStripMenuItem("On-Demand Boost", null, OnDemandBoost);
			trayMenu.Items.Add(m_menuBoost);
			m_menuAC = new ToolStripMenuItem("Run ActiveCare", null, OnRunActiveCare);
			trayMenu.Items.Add(m_menuAC);
			trayMenu.Items.Add(new ToolStripSeparator());

			trayMenu.Items.Add(new ToolStripMenuItem("Exit", null, OnExit));

			UpdateEBoosterMenu();
			UpdateACMenu();
			if (trayIcon != null)
			{
				trayIcon.ContextMenuStrip = trayMenu;
			}
			UpdateUI();
		}

		/// <summary>
		/// The tray icon: SystemShield on or off, or System Mechanic's when SystemShield is not licensed.
		/// </summary>
		private Icon GetActualIcon()
		{
			if (!EntitlementController.IsSystemShield)
			{
				return SMUDIcon;
			}
			return activeProtection != null && activeProtection.RTPEnabled ? EnabledIcon : DisabledIcon;
		}

		/// <summary>
		/// Starts System Mechanic; a running System Mechanic brings its window to the front instead.
		/// </summary>
		private void OpenSystemMechanic()
		{
			CommonUtil.ExecuteProcess(Path.Combine(SMConstants.AppLocation, TalneniaFolderPaths.SystemMechanicExecutableName), "", false);
		}
		#endregion
	}
}
