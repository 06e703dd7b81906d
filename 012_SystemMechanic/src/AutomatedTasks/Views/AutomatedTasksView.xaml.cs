/*
 * A WPF user control exported to MEF under a contract name and created anew for each import; MEF
 * injects the view model, which becomes its binding DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using talnenia.Infrastructure;

namespace SM.ActiveCare
{
    [Export("AutomatedTasksView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AutomatedTasksView : UserControl
    {
        public AutomatedTasksView()
        {
            InitializeComponent();
        }

        [Import]
        ActiveCareViewModel ViewModel
        {
            // Yields null if DataContext is unset or holds another type.
            get { return this.DataContext as ActiveCareViewModel; }
            set { this.DataContext = value; }
        }
    }
}
