/*
 * Models for cleaner tool results. Two observable lists total the counts and sizes of their
 * selected entries, and one of them can also return a sorted copy of a problem-item collection.
 * The Windows cleaner tool calls the base action and casts its result to a Windows cleaner result.
 * That result builds one sub-result per entry of its raw tools array. Each sub-result turns its
 * raw items into problem items whose class is picked by the sub-result's tool ID.
 */
using System;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using talnenia.Common;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public sealed class ToolResultList : System.Collections.ObjectModel.ObservableCollection<ToolResultModelBase>
    {
        public long ItemsSelected
        {
            get
            {
                // Adds up ItemsSelected over every entry whose IsSelected is not false; an empty
                // list gives 0.
                return (from c in from ToolResultModelBase x in this where x.IsSelected != false select x select c.ItemsSelected).Sum();
            }
        }
        public long SizeSelected
        {
            get
            {
                return (from c in from ToolResultModelBase x in this where x.IsSelected != false select x select c.SizeSelected).Sum();
            }
        }

        /// <summary>
        /// Scans in order and returns the first non-null entry with a matching ToolID, or null when
        /// none matches.
        /// </summary>
        public ToolResultModelBase this[ToolEnum toolID]
        {
            get
            {
                foreach (var tool in Items)
                    if (tool != null && tool.ToolID == toolID)
                        return tool;

                return null;
            }
        }
    }

    public sealed class ProblemItemList : System.Collections.ObjectModel.ObservableCollection<BaseProblemItem>
    {
        public long ItemsSelected
        {
            get
            {
                // Unlike the tool list, this total uses ItemsFound and SpaceOccupied from each
                // selected entry.
                return (from c in from BaseProblemItem x in this where x.IsSelected != false select x select c.ItemsFound).Sum();
            }
        }
        public long SizeSelected
        {
            get
            {
                return (from c in from BaseProblemItem x in this where x.IsSelected != false select x select c.SpaceOccupied).Sum();
            }
        }        

        SortDirection sortingDirection = SortDirection.Descending;
        public SortDirection SortingDirection { get { return sortingDirection; } set { sortingDirection = value; } }

        /// <summary>
        /// The method's own type parameter is named BaseProblemItem, so inside it that name means
        /// whatever element type the caller passes, not the class. The source is not changed; a new
        /// collection is filled and returned.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BaseProblemItem> SortData<BaseProblemItem, TKey>(System.Collections.ObjectModel.ObservableCollection<BaseProblemItem> source, Func<BaseProblemItem, TKey> keySelector)
        {
            System.Collections.ObjectModel.ObservableCollection<BaseProblemItem> result = new System.Collections.ObjectModel.ObservableCollection<BaseProblemItem>();

            // The direction is read once, so the whole sort uses a single order.
            SortDirection cachedDirection = SortingDirection;

            switch (cachedDirection)
            {
                case SortDirection.Ascending:
                    // OrderBy is stable, so items with equal keys keep their source order; the
                    // same holds for OrderByDescending below.
                    foreach (BaseProblemItem item in source.OrderBy(keySelector).ToList())
                        result.Add(item);
                    break;
                case SortDirection.Descending:
                    foreach (BaseProblemItem item in source.OrderByDescending(keySelector).ToList())
                        result.Add(item);
                    break;
            }

            return result;
        }
    }


    public class WindowsCleanerTool : ToolModelBase
    {
        public WindowsCleanerTool(string profileName)
            : base(ToolEnum.WindowsCleaner, profileName, null)
        { }

        /// <summary>
        /// Hides the base method with a typed return, so calls made through a base reference skip
        /// this cast. The cast throws if the base result is some other type.
        /// </summary>
        public new WindowsCleanerToolResult PerformAction(ActionEnum action, String Profile, bool SaveResult)
        {
            return (WindowsCleanerToolResult)base.PerformAction(action, Profile, SaveResult);
        }
    }


    public class WindowsCleanerToolResult : ToolResultModelBase
    {
        public WindowsCleanerToolResult(Object RawResult, ToolResultModelBase parent)
            : base(RawResult, parent) { }


        public override void DeserializeTools()
        {
            // Sub-results are built only when tools is a JSON array; otherwise Tools is left as it
            // is.
            if (RawData.tools is JArray)
            {
                foreach (var tool in RawData.tools)
                {
                    this.Tools.Add(new WindowsCleanerSubToolResult(tool, this));
                }
            }
        }
    }

    public class WindowsCleanerSubToolResult : ToolResultModelBase
    {
        public WindowsCleanerSubToolResult(Object RawResult, ToolResultModelBase parent)
            : base(RawResult, parent) { }


        public override void DeserializeItems()
        {
            // The base step runs first, and nothing more is added when items is null.
            base.DeserializeItems();
            if (RawData.items == null)
                return;

            foreach (var item in RawData.items)
            {
                try
                {
                    BaseProblemItem problemItem = null;
                    
                    // The sub-result's tool ID decides the item class: recycle bin and certificate
                    // tools get their own types, and all other tools get WindowsCleanerItem.
                    switch(ToolID)
                    {
                        case ToolEnum.Recyclebin:
                            problemItem = new RecycleBinItem(item, this);
                            break;
                        case ToolEnum.Certificate:
                            problemItem = new CertificateItem(item, this);
                            break;
                        default:
                            problemItem = new WindowsCleanerItem(item, this);
                            break;
                    }

                    // An item is added only if its constructor did not throw; a failing item is
                    // skipped and the loop moves on to the next one.
                    Items.Add(problemItem);
                }

                catch
                {
                }
            }
        }

    }
}
