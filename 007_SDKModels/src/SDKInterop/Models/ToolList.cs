namespace talnenia.SDKModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using talnenia.SDK.Interop;

    /// <summary>
    /// Observable collection of tools.
    /// </summary>
    public class ToolList : ObservableCollection<ToolModelBase>
    {
        /// <summary>
        /// Gets the <see cref="ToolModelBase"/> with the specified toolID.
        /// </summary>
        /// <value>
        /// The <see cref="ToolModelBase"/>.
        /// </value>
        /// <param name="toolID">The tool identifier.</param>
        /// <returns>Matching tool or null</returns>
        public ToolModelBase this[ToolEnum toolID]
        {
            get
            {
                // This is a linear search where the first match wins. Later items with the same
                // ToolID are never returned, and null means no match.
                foreach (var item in this)
                {
                    if (item.ToolID == toolID)
                    {
                        return item;
                    }
                }

                return null;
            }

        }

        /// <summary>
        /// Sets whether the tools show their progress.
        /// </summary>
        public bool ShowProgress
        {
            set
            {
                // This property has no getter; setting it pushes the same value to every tool
                // currently in the list.
                foreach (var item in this.Items)
                {
                    item.ShowProgress = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the is selected.
        /// </summary>
        /// <value>
        /// The is selected.
        /// </value>
        public bool? IsSelected
        {
            get
            {
                // An empty list reports true.
                if (this.Items.Count == 0)
                {
                    return true;
                }

                // Items whose own IsSelected is null count as selected. Example: true, null and
                // false gives 2 of 3, so the result is null; all null gives true.
                var iEnabledCount = this.Items.Count(c => c.IsSelected == true || c.IsSelected == null);
                if (iEnabledCount == this.Items.Count)
                {
                    return true;
                }

                if (iEnabledCount > 0)
                {
                    return null;
                }

                return false;
            }

            // Setting null passes null to every item rather than leaving items unchanged.
            set
            {
                foreach (var item in this.Items)
                {
                    item.IsSelected = value;
                }
            }
        }
    }
}
