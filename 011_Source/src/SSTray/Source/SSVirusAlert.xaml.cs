/*
 * Alert window that SSTrayApp creates once and reuses: AddModel fills four text fields from the
 * latest SSModel, and the window docks to the bottom-right of the work area in a short or a tall
 * layout. Its hide button and checkbox hide it through the tray app and store whether future
 * alerts are shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using talnenia.Common;
using SM.SystemShield.ViewModels;

namespace talnenia.SSTray
{
	/// <summary>
	/// Interaction logic for SSVirusAlert.xaml
	/// </summary>
	public partial class SSVirusAlert : System.Windows.Window
	{
		SSTrayApp m_ssTray = null;
		SSModel m_ssModel = null;

		private Rect m_DesktopWorkingArea;
		public SSVirusAlert(SSTrayApp ssTray)
		{
			m_ssTray = ssTray;
			this.InitializeComponent();
			this.Loaded += this.MainWindow_Loaded;
		}

		public void AddModel(SSModel ssModel)
		{
			m_ssModel = ssModel;
			{
					DetectName.Text = ssModel.DetectName;
					InfectedFile.Text = ssModel.FileName;
					InfectionType.Text = ssModel.DetectionType;
					ActionTaken.Text = ssModel.ActionTaken;
			}
		}

		void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			m_DesktopWorkingArea = System.Windows.SystemParameters.WorkArea;
			// The window starts in the short layout with its top 208 units above the work-area
			// bottom, e.g. bottom 1040 gives Top 832, while the details layout uses 454 and gives
			// 586.
			this.HideDetailsbutton_Click(null, null);
		}

		private void btnHide_Click(object sender, RoutedEventArgs e)
		{
			m_ssTray.CloseAlert();

			if (this.DontShowCheckbox.IsChecked.HasValue)
			{
				var isChecked = this.DontShowCheckbox.IsChecked.Value;
				Settings.UserData.SSDisplayMessageInfectionFoundIsChecked = !isChecked;
			}
		}

		#region Progress Window Animation
		/// <summary>
		/// We put the Animation into separate Methods so we can adjust them to the needs depending on which Layout is used at the current time.
		/// </summary>
		private void ShowDetailsbutton_Click(object sender, RoutedEventArgs e)
		{
			this.Left = m_DesktopWorkingArea.Right - this.Width;
			this.Top = m_DesktopWorkingArea.Bottom - 454;
		}
		private void HideDetailsbutton_Click(object sender, RoutedEventArgs e)
		{
			this.Left = m_DesktopWorkingArea.Right - this.Width;
			this.Top = m_DesktopWorkingArea.Bottom - 208;
		}
		#endregion

		private void DontShowCheckbox_Checked(object sender, RoutedEventArgs e)
		{
			// The ! lifts over the nullable flag, so an unset checkbox stores false, a checked one
			// stores false and only an unchecked one stores true.
			Settings.UserData.SSDisplayMessageInfectionFoundIsChecked = !DontShowCheckbox.IsChecked ?? false;
		}
	}
}
