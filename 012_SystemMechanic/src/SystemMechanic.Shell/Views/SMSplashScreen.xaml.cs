/*
 * Splash window whose constructor only loads its layout from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SystemMechanic.Views
{
	public partial class SMSplashScreen : Window
	{
		public SMSplashScreen()
		{
			this.InitializeComponent();
		}

	}
}
