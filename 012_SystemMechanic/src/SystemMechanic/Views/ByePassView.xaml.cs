using System.ComponentModel.Composition;
using System.Windows.Controls;
using SM.ByePass.ViewModels;

namespace SM.ByePass {
	/// <summary>
	/// Interaction logic for ByePassView.xaml: the ByePass page (SMConstants.ByePassViewName).
	/// </summary>
	[Export("ByePassView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class ByePassView : UserControl {
		[Import]
		private ByePassViewModel ViewModel {
			get { return DataContext as ByePassViewModel; }
			set { DataContext = value; }
		}

		public ByePassView() {
			InitializeComponent();
		}
	}
}
