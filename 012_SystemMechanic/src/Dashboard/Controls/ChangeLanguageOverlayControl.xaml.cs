using System.Windows.Controls;

namespace SystemMechanic.Dashboard.Controls
{
	/// <summary>Asks before the language changes (the program restarts in the new language)</summary>
	public partial class ChangeLanguageOverlayControl : UserControl
	{
		public ChangeLanguageOverlayControl()
		{
			this.InitializeComponent();
		}
	}
}
