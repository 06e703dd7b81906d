/*
 * Hosts either the activation screen or the about screen in one always-on-top window whose height
 * follows its content. The constructor reads two flags on ABridgeMode to decide which content
 * control is created and shown, and collapses the others.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using talnenia.Controller;
using talnenia.Resources.Resources;
using talnenia.Common;
using System.Net.NetworkInformation;
using System.Windows.Media.Animation;
using System.Security.Cryptography;
using System.Windows.Controls;
using System.Security;
using System.Resources;
using System.Diagnostics.CodeAnalysis;

namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// Interaction logic for ABridgeMainWindow.xaml
    /// </summary>
    public partial class ABridgeMainWindow : Window
    {
        public ABridgeMainWindow()
        {
            InitializeComponent();
            if (ABridgeMode.ShowActivationScreen)
            {
                MainControl.Content = new SerialNumberValidation();
                MainControl.Visibility = Visibility.Visible;
                AboutControl.Visibility = Visibility.Collapsed;
                AboutControl2.Visibility = Visibility.Collapsed;
            }

            // Checked after the activation branch, so when both flags are set the about screen's
            // visibility settings win and the activation control stays collapsed.
            if (ABridgeMode.ShowAboutScreen)
            {
                AboutControl2.Content = new ABridgeAboutControl();
                MainControl.Visibility = Visibility.Collapsed;
                AboutControl.Visibility = Visibility.Collapsed;
                AboutControl2.Visibility = Visibility.Visible;
            }
            this.SizeToContent = SizeToContent.Height;
            Topmost = true;
        }

        /// <summary>
        /// Sets Topmost again each time the window loses focus, so it stays above other windows.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            ((Window)sender).Topmost = true;
        }
    }
}
