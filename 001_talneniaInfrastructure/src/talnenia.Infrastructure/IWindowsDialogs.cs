/*
 * Interface for folder and file dialogs; both methods take a Prism event aggregator and return a
 * string.
 */
using Microsoft.Practices.Prism.Events;

namespace talnenia.Infrastructure
{
    public interface IWindowsDialogs
    {
        string OpenFolderDialog(IEventAggregator eventAggregator, string path = null);
        string OpenFile(IEventAggregator eventAggregator, string fileName = null);
    }
}
