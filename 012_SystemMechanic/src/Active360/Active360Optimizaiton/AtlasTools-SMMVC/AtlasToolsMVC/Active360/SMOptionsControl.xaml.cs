/*
 * WPF user control exported to MEF as one shared instance under a string contract; the imported
 * view model becomes its data context, and a focused text box is emptied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using System.ComponentModel.Composition;



namespace SM.SystemMechanic
{
    /// <summary>
    /// Interaction logic for SMOptionsControl.xaml
    /// </summary>
    [Export("SMOptionsControl")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class SMOptionsControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Stored only in DataContext, so markup bindings use the imported model, and the getter
        /// returns null if DataContext holds another type.
        /// </summary>
        [Import]
        OptionsViewModel ViewModel
        {
            get { return DataContext as OptionsViewModel; }
            set { DataContext = value; }
        }

        public SMOptionsControl()
        {
            InitializeComponent();
        }

       

        public void ProxyPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            // The direct cast throws if this handler is attached to anything but a TextBox.
            TextBox textBox = (TextBox)sender;
            textBox.Text = string.Empty;
        }



    }
}
