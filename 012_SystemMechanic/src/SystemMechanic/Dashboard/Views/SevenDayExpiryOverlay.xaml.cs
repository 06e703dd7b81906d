/*
 * A WPF user control; construction just loads its XAML layout.
 */
using System.Windows.Controls;

namespace SystemMechanic.Dashboard.Views
{
	public partial class SevenDayExpiryOverlay : UserControl
	{
		public SevenDayExpiryOverlay()
		{
			this.InitializeComponent();
		}
	}
}
