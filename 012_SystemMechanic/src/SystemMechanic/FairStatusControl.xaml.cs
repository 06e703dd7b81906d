using System.Windows.Controls;

namespace SystemMechanic
{
	/// <summary>
	/// Interaction logic for FairStatusControl.xaml
	/// </summary>
	public partial class FairStatusControl : UserControl
	{
		public FairStatusControl()
		{
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo( "en-US" );
			try
			{
				// Makes en-US the default Language for every FrameworkElement. A type's metadata
				// can be overridden only once, so later instances throw ArgumentException.
				System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata( typeof( System.Windows.FrameworkElement ), new System.Windows.FrameworkPropertyMetadata( System.Windows.Markup.XmlLanguage.GetLanguage( ci.IetfLanguageTag ) ) );
			}
			catch ( System.ArgumentException )
			{
				// The metadata has already been overridden by an earlier instance
			}
			this.Language = System.Windows.Markup.XmlLanguage.GetLanguage( ci.IetfLanguageTag );
			System.Windows.Data.BindingOperations.ClearAllBindings( this );
			this.InitializeComponent();
		}
	}
}
