using System;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Creates the program's other windows: the ActiveCare window (ActiveCareToaster) of an ActiveCare run.
    /// </summary>
    [Export(typeof(IWindowFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WindowFactory : IWindowFactory
    {
        [Import("ActiveCareToaster")]
        private Lazy<object> _activeCareToaster;

        /// <summary>
        /// Shows the ActiveCare window as the program's main window: the run ends when it is closed
        /// </summary>
        public void ShowActiveCareWindow(IEventAggregator eventAggregator)
        {
            var window = (Window)_activeCareToaster.Value;
            Application.Current.MainWindow = window;
            window.Show();
        }
    }
}
