/*
 * A WPF user control whose constructor only applies its XAML.
 */
using System.Windows.Controls;

namespace SystemMechanic.Dashboard
{
	public partial class UndoHistoryActionOverlayControl : UserControl
	{
		public UndoHistoryActionOverlayControl()
		{
			this.InitializeComponent();
		}
	}
}
