/*
 * A WPF user control whose code-behind only loads its XAML markup.
 */
using System.Windows.Controls;

namespace SystemMechanic.Dashboard.Views
{
	public partial class OfflineTrialExpiryWarningControl : UserControl
	{
		public OfflineTrialExpiryWarningControl()
		{
			this.InitializeComponent();
		}
	}
}
