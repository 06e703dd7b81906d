using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SM.MalwareKiller.ViewModels;

namespace SM.MalwareKiller {
	/// <summary>
	/// Interaction logic for MKQuarantineControl.xaml
	/// </summary>
	// The Malware Killer page the Shell's MK button opens (MalwareKillerView) exists nowhere: the quarantine stands in its place.
	[Export("MalwareKillerQuarantineView")]
	[Export("MalwareKillerView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class MKQuarantineControl : UserControl {
		[Import]
		private MKQuarantineViewModel ViewModel {
			get { return DataContext as MKQuarantineViewModel; }
			set { DataContext = value; }
		}

		public MKQuarantineControl() {
			InitializeComponent();
		}

		/// <summary>
		/// The header check box selects or unselects all the items.
		/// </summary>
		private void OnSelectAllClick(object sender, RoutedEventArgs e) {
			if (this.ViewModel != null && this.ViewModel.MKDetList != null) {
				this.ViewModel.SelectAll(this.SelectAllCheckBox.IsChecked == true);
			}
		}
	}
}
