/*
 * A WPF window whose code-behind only builds its XAML-declared content.
 */
using System.Windows;

namespace SystemMechanic.Dashboard
{
	public partial class SMSplashScreen : Window
	{
		public SMSplashScreen()
		{
			this.InitializeComponent();
		}
	}
}
