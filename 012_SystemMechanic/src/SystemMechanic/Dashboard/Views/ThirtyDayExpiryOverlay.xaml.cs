/*
 * Code-behind for a WPF user control that only initializes its markup.
 */
using System.Windows.Controls;

namespace SystemMechanic.Dashboard.Views
{
	public partial class ThirtyDayExpiryOverlay : UserControl
	{
		public ThirtyDayExpiryOverlay()
		{
			this.InitializeComponent();
		}
	}
}
