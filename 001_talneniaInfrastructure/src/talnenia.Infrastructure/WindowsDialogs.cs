using System.ComponentModel.Composition;
using System.Windows.Forms;
using Microsoft.Practices.Prism.Events;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// The Windows file and folder pickers. Each returns the chosen path, or null when cancelled.
    /// </summary>
    [Export]
    public class WindowsDialogs : IWindowsDialogs
    {
        public string OpenFolderDialog(IEventAggregator eventAggregator, string path = null)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = path ?? string.Empty;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        public string OpenFile(IEventAggregator eventAggregator, string fileName = null)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.FileName = fileName ?? string.Empty;
                dialog.CheckFileExists = true;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }
}
