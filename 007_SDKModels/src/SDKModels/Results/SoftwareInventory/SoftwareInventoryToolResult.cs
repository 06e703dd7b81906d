using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using talnenia.Common;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Results generated from Software Inventory tool
    /// </summary>
    public class SoftwareInventoryToolResult : ToolResultModelBase
    {
        #region Embedded Types

        // Describe the means by which the List is sorted; used similarly to an "enum"
        public enum SortOrder { Name, Publisher, InstallDate, Size, Version };

        #endregion

        #region Bound Variables

        /// <summary>
        /// Inventory of installed programs
        /// </summary>
        private ObservableCollection<SoftwareInventoryItem> inventoryItems;
        public ObservableCollection<SoftwareInventoryItem> InventoryItems
        {
            get { return inventoryItems; }
            set { SetProperty(ref inventoryItems, value); }
        }

        #endregion

        #region Constructors

        public SoftwareInventoryToolResult(object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, parent)
        {

        }

        #endregion


        #region Public Worker Methods

        /// <summary>
        /// Sort (using SortBy) helper method when list is bound to a UI ListView
        /// </summary>
        public ObservableCollection<SoftwareInventoryItem> SortBy(ObservableCollection<SoftwareInventoryItem> ItemsList,
            SortOrder sortOrder, SortDirection sortDirection)
        {
            // The direction is held on Items rather than passed to SortData, so it must be set
            // before any of the sorts below.
            Items.SortingDirection = sortDirection;
            switch (sortOrder)
            {
                case SortOrder.Name:
                    return Items.SortData<SoftwareInventoryItem, string>(ItemsList, (a) => a.DisplayName);

                    case SortOrder.Publisher:
                    return Items.SortData<SoftwareInventoryItem, string>(ItemsList, (a) => a.Publisher);

                case SortOrder.InstallDate:
                    // Sorts on the raw install_date text cast to string, so the order is textual
                    // rather than by parsed date.
                    return Items.SortData<SoftwareInventoryItem, string>(ItemsList, (a) => (string)a.RawData.install_date);

                case SortOrder.Size:
                    // Uses the numeric EstimatedSize as the key so sizes compare as numbers, not
                    // as the formatted EstimatedSizeString shown in the column.
                    return Items.SortData<SoftwareInventoryItem, long?>(ItemsList, (a) => a.EstimatedSize);

                case SortOrder.Version:
                    return Items.SortData<SoftwareInventoryItem, string>(ItemsList, (a) => a.Version);

                default:
                    return Items.SortData<SoftwareInventoryItem, string>(ItemsList, (a) => a.DisplayName);
            }
        }
        

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Re-Serialize the items from the specific result (source is persistent object from Load(),
        /// inherent to DBResult.DoLoad) into runtime objects
        /// </summary>
        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // Created only when null and never cleared, so calling this again appends every entry
            // a second time.
            if (InventoryItems == null)
                InventoryItems = new ObservableCollection<SoftwareInventoryItem>();

            // When items is missing or not an array, nothing is added and InventoryItems stays
            // empty but non-null.
            if (this.RawData.items is JArray)
            {
                foreach (dynamic V in this.RawData.items)
                {
                    // Separate "peewee" instances, for now: the ListView and the Report will be separate forms of
                    // drill-down, with the extra variable for a column restriction on the ListView
                    Items.Add(new SoftwareInventoryItem(V, this));
                    // A second, distinct instance is built from the same raw entry, so changes to
                    // an item in one collection do not appear in the other.
                    this.InventoryItems.Add(new SoftwareInventoryItem(V, this));
                }
            }
        }

        /// <summary>
        /// Populate the collection of header items for the ListView, 
        /// since it save us the per-instance effort
        /// </summary>
        public override void PopulateViewColumns()
        {
            // Each DataField must name a property of SoftwareInventoryItem for the column to bind.
            this.ColumnList = new ListViewColumnList
            {
                new ListViewColumn { Header = "Program Name", DataField = "DisplayName" },
                new ListViewColumn { Header = "Publisher", DataField = "Publisher" },
                new ListViewColumn { Header = "Install Date", DataField = "InstallDate" },
                new ListViewColumn { Header = "Size", DataField = "EstimatedSizeString" },
                new ListViewColumn { Header = "Version", DataField = "Version" },
            };
        }
        
        #endregion
    }
}
