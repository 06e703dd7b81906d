/*
 * Abstracts opening the ActiveCare window, which is handed the caller's event aggregator.
 */
using Microsoft.Practices.Prism.Events;

namespace SM.SystemMechanic
{
    public interface IWindowFactory
    {
        void ShowActiveCareWindow(IEventAggregator eventAggregator);
    }
}
