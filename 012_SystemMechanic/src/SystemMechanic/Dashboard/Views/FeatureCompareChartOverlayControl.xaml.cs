/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace SystemMechanic.Dashboard.Views
{
	public partial class FeatureCompareChartOverlayControl : UserControl
	{
		public FeatureCompareChartOverlayControl()
		{
			// InitializeComponent is generated from the XAML; without this call the control builds
			// none of its declared content.
			this.InitializeComponent();
		}
	}
}
