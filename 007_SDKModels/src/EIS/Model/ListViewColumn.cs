using System.Runtime.Remoting.Messaging;
using System.Collections.ObjectModel;

namespace talnenia.SDKModels {
    /// <summary>
    /// ListViewColumnList reports added or removed columns. Edits to Header or DataField raise no
    /// change notification.
    /// </summary>
    public class ListViewColumn
    {

        public string Header { get; set; }
        public string DataField { get; set; }
    }

    /// <summary>
    /// ListViewColumnList is a list of ListViewColumns that represent the columns in a list view.
    /// </summary>
    public class ListViewColumnList : ObservableCollection<ListViewColumn> {
    }
}
