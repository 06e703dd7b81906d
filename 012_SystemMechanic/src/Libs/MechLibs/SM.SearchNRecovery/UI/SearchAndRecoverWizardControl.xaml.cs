/*
 * A WPF user control shared through MEF, whose imported view model becomes its DataContext and
 * whose name column is kept from shrinking below 100 units.
 */
using SM.SearchNRecovery;
using SM.SearchNRecovery.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
namespace SM.SearchNRecovery
{
	[Export("SearchAndRecoverWizardControl")]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public partial class SearchAndRecoverWizardControl : UserControl
	{
		/// <summary>
		/// MEF fills this after the constructor runs, so bindings see the view model only once
		/// composition sets DataContext; the getter yields null if DataContext holds another type.
		/// </summary>
		[Import]
		private SearchNRecoveryViewModel ViewModel
		{
			get
			{
				return base.DataContext as SearchNRecoveryViewModel;
			}
			set
			{
				base.DataContext = value;
			}
		}

		public SearchAndRecoverWizardControl()
		{
			this.InitializeComponent();
		}

		private void HandleNameColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			// A header resized to 100 or less, say 80, has its column set back to 100.
			if (sizeChangedEventArgs.NewSize.Width <= 100.0)
			{
				sizeChangedEventArgs.Handled = true;
				((GridViewColumnHeader)sender).Column.Width = 100.0;
			}
		}
	}
}
