using System;
using System.Windows;
using System.Windows.Controls;
using talnenia.Common;
using talnenia.Controller;

namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// Interaction logic for ABridgeAboutControl.xaml: the About screen of the application ActiveBridge was started for.
    /// </summary>
    public partial class ABridgeAboutControl : UserControl
    {
        public ABridgeAboutControl()
        {
            InitializeComponent();

            Titletext.Text = AppProperties.Instance.ApplicationDisplayName;
            try
            {
                AboutInfo info = EntitlementController.GetAboutInfo(AppProperties.Instance.ApplicationId.ToString());
                if (info != null)
                {
                    SerialNumberText.Text = info.SerialNumber;
                    ExpiryDateText.Text = string.IsNullOrEmpty(info.ExpiryDate) ? string.Empty : talnenia.Resources.Resources.Resources.Expires + " " + info.ExpiryDate;
                    TimeRemainingText.Text = info.TimeRemaining;
                    ServiceStatusText.Text = info.ServiceStatus;
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        private void CloseDialogButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown(0);
            System.Environment.Exit(0);
        }
    }
}
