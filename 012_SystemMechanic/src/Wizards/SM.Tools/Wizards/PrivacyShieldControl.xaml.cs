/*
 * A WPF user control that MEF exports under a contract name, creating a new instance per request,
 * and whose imported view model becomes its DataContext for bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using SM.Tools.Wizards.ViewModels;

namespace SM.Tools.Wizards
{
    /// <summary>
    /// Interaction logic for PrivacyShieldControl.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PrivacyShieldView")]
    public partial class PrivacyShieldControl : UserControl
    {
        /// <summary>
        /// MEF fills this through the setter, so the DataContext is set on import; the getter
        /// yields null whenever DataContext holds another type.
        /// </summary>
        [Import]
        private PrivacyShieldViewModel ViewModel
        {
            get { return DataContext as PrivacyShieldViewModel; }
            set { DataContext = value; }
        }

        public PrivacyShieldControl()
        {
            InitializeComponent();
        }
    }
}
