/*
 * A WPF user control exported through MEF as a new instance per import, whose imported
 * WizardParentViewModel becomes its DataContext for binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using SM.Tools.Wizards.ViewModels;

namespace SM.Tools.Wizards
{
    [Export("WizardParentControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class WizardParentControl : UserControl
    {
        public WizardParentControl()
        {
            InitializeComponent();
        }

        [Import]
        WizardParentViewModel DataContextView
        {
            // Returns null when DataContext holds anything other than a WizardParentViewModel.
            get { return DataContext as WizardParentViewModel; }
            set { DataContext = value; }
        }
       
    }
}
