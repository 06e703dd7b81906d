/*
 * Shows the list of conflicting antivirus products handed in by the tray app and docks itself at
 * the bottom-right corner of the desktop work area once loaded; clicking the ConfilctDlg InstallSS
 * button only asks the owning SSTrayApp to hide this window.
 */
using System.Windows;
using System.Windows.Controls;

namespace talnenia.SSTray
{
	/// <summary>
	/// Interaction logic for ConflictingAV.xaml
	/// </summary>
	public partial class ConflictingAV : System.Windows.Window
	{
		private SSTrayApp m_trayApp = null;
		public ConflictingAV(SSTrayApp trayApp, string ListOfConflictingAVs)
		{
			m_trayApp = trayApp;
			this.InitializeComponent();
			this.ConfilctDlg.AVList.Text = ListOfConflictingAVs;
			this.ConfilctDlg.InstallSS.Click += ConflictingAV_Click;
			this.Loaded += this.MainWindow_Loaded;
		}

		void ConflictingAV_Click(object sender, RoutedEventArgs e)
		{
			m_trayApp.CloseConflictDlg();
		}

		private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			var desktopWorkingArea = System.Windows.SystemParameters.WorkArea;
			this.Left = desktopWorkingArea.Right - this.Width;
			this.Top = desktopWorkingArea.Bottom - this.Height;
		}
	}
}
