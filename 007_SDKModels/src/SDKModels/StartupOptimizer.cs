/*
 * Runs the startup optimizer analysis and changes startup entries. The tool gets a
 * StartupOptimizerToolResult from the base action pipeline and then trims its category list
 * according to CategoryId. For enable, delete and revert requests, it wraps the caller's selected
 * items in a JSON payload under "selected_items". When the result is deserialized, it wraps each
 * raw subtool, then sorts the subtool items into three TCategory buckets: every item, enabled
 * dangerous or unknown items, and enabled user-choice items not on the keep-on list. Only
 * non-empty buckets are published, in a fixed order.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SMCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Windows;

namespace talnenia.SDKModels
{

    public class StartupOptimizerTool : ToolModelBase
    {
        /// <summary>
        /// Selects which categories Analyze keeps. 1 keeps only UserChoiceUnknown, 2 keeps only
        /// UnnecessaryDangerous, 3 drops just the all-items bucket, and 4 keeps only the all-items
        /// bucket. 0 or any other value leaves the list untouched.
        /// </summary>
        public int CategoryId = 0;

        public StartupOptimizerTool(string profileName = "recommended") : base(ToolEnum.StartupOptimizer, profileName) { }

        public override object Analyze(bool SaveResult)
        {
            // The cast throws InvalidCastException if the base action returns any other result
            // type. The removals below change this result's own Categories list, so the returned
            // object is the filtered one.
            StartupOptimizerToolResult result = (StartupOptimizerToolResult)base.PerformAction(ActionEnum.Analysis, "", SaveResult);
            TCategory category = null;
            if (CategoryId == 1)
            {
                // DeserializeTools adds each bucket at most once, so removing the first match is
                // enough.
                category = result.Categories.Where(c => c.Category == TUDCategory.UnnecessaryDangerous).FirstOrDefault();
                if (category != null)
                {
                    result.Categories.Remove(category);
                }
                // The all-items bucket is built with TUDCategory.SafeToRemove, so this removes the
                // bucket that holds every item.
                category = result.Categories.Where(c => c.Category == TUDCategory.SafeToRemove).FirstOrDefault();
                if (category != null)
                {
                    result.Categories.Remove(category);
                }
            }
            if (CategoryId == 2)
            {
                category = result.Categories.Where(c => c.Category == TUDCategory.UserChoiceUnknown).FirstOrDefault();
                if (category != null)
                {
                    result.Categories.Remove(category);
                }
                category = result.Categories.Where(c => c.Category == TUDCategory.SafeToRemove).FirstOrDefault();
                if (category != null)
                {
                    result.Categories.Remove(category);
                }
            }
            if (CategoryId == 3)
            {
                category = result.Categories.Where(c => c.Category == TUDCategory.SafeToRemove).FirstOrDefault();
                if (category != null)
                {
                    result.Categories.Remove(category);
                }

            }
            if (CategoryId == 4)
            {
                category = result.Categories.Where(c => c.Category == TUDCategory.UnnecessaryDangerous).FirstOrDefault();
                if (category != null)
                {
                    result.Categories.Remove(category);
                }
                category = result.Categories.Where(c => c.Category == TUDCategory.UserChoiceUnknown).FirstOrDefault();
                if (category != null)
                {
                    result.Categories.Remove(category);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the selection as an AddStartups action. Returns null without acting when items is
        /// null.
        /// </summary>
        public object RevertStartupItems(StartupOptimizerToolResult items)
        {
            JObject j = new JObject();
            if (items != null)
            {
                // JObject.Parse requires the serialized selection to be a JSON object. An array or
                // scalar would throw here.
                j["selected_items"] = JObject.Parse(JsonConvert.SerializeObject(items.GetSelectedItems()));
                return PerformAction(ActionEnum.AddStartups, j.ToString());
            }
            return null;
        }

        public object EnableStartupItems(StartupOptimizerToolResult items, bool? enabled, bool SaveResult)
        {
            JObject j = new JObject();
            // Only enabled == false keeps ChangeStartups. Both null and true switch the action to
            // DeleteStartups.
            ActionEnum action = ActionEnum.ChangeStartups;
            if (!enabled.HasValue)
            {
                action = ActionEnum.DeleteStartups;
            }
            else if (enabled == true)
            {
                action = ActionEnum.DeleteStartups;
            }

            if (items != null)
            {
                j["selected_items"] = JObject.Parse(JsonConvert.SerializeObject(items.GetSelectedItems()));

                return PerformAction(action, j.ToString(), SaveResult);
            }
            return null;
        }

     
    }

    /// <summary>
    /// Bindable group of startup items sharing one TUDCategory. Items starts as an empty
    /// collection, so callers can add to it immediately.
    /// </summary>
    public class TCategory : BindableBase
    {
        public TCategory(TUDCategory category)
        {
            Category = category;
            Items = new ObservableCollection<StartupItemBase>();
        }

        private string displayName = "";
        private bool isNoItemAvailable = false;

        private ObservableCollection<StartupItemBase> items;
        public string DisplayName { get => displayName; set => SetProperty(ref displayName, value); }
        public bool IsNoItemAvailable { get => isNoItemAvailable; set => SetProperty(ref isNoItemAvailable, value); }

        public TUDCategory Category { get; set; }
        public ObservableCollection<StartupItemBase> Items { get => items; set => SetProperty(ref items, value); }
    }

    public class StartupOptimizerToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Community_Choice and Importance share the numeric values of CommunityChoice and
        /// Category, so a switch on them hits the same cases.
        /// </summary>
        public enum SortOrder
        {
            Name,
            CommunityChoice,
            Category ,
            Status,
            Community_Choice = CommunityChoice,
            Importance = Category
        } ;
        private List<NameValueColumns> keepOnList;
        private List<TCategory> categories;

        /// <summary>
        /// Receives every item of every subtool regardless of category or enabled state, tagged as
        /// SafeToRemove.
        /// </summary>
        private TCategory allItems;
        private TCategory unnecessaryDangerous;
        private TCategory userChoiceUnknown;

        public List<NameValueColumns> KeepOnList { get => keepOnList; set => SetProperty(ref keepOnList, value); }
        public List<TCategory> Categories { get => categories; set => SetProperty(ref categories, value); }
        public TCategory AllItems { get => allItems; set => SetProperty(ref allItems, value); }
        public TCategory UnnecessaryDangerous { get => unnecessaryDangerous; set => SetProperty(ref unnecessaryDangerous, value); }
        public TCategory UserChoiceUnknown { get => userChoiceUnknown; set => SetProperty(ref userChoiceUnknown, value); }

        public StartupOptimizerToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }


        /// <summary>
        /// Copies the user database's keep-on table into a new list. Any exception leaves an empty
        /// list, so IsKeepOn then treats no name as kept on.
        /// </summary>
        private void ReadKeepOnValues()
        {
            try
            {
                KeepOnList = new List<NameValueColumns>(UserDBController.Instance.UserData.StartupOptimizerKeepOnTable);
            }catch {
                KeepOnList = new List<NameValueColumns>();
            }
        }

        /// <summary>
        /// Sets the sort direction on Items first, because SortData runs after it with that
        /// direction in effect.
        /// </summary>
        public ObservableCollection<StartupItemBase> SortBy(ObservableCollection<StartupItemBase> ItemsList, SortOrder sortOrder, SortDirection sortDirection)
        {
            Items.SortingDirection = sortDirection;
            switch (sortOrder)
            {
                case SortOrder.Name:
                    return Items.SortData(ItemsList, a => a.DisplayName);

                case SortOrder.Status:
                    return Items.SortData(ItemsList, a => a.Enabled);
                case SortOrder.Category:
                    return Items.SortData(ItemsList, a => a.Category);

                case SortOrder.CommunityChoice:
                    // Strips trailing percent signs before parsing, so "85%" sorts as 85. A value
                    // that is not a whole number, once stripped, makes int.Parse throw.
                    return Items.SortData(ItemsList, a => int.Parse(a.CommunityChoice.TrimEnd('%')));

            }
            // Reached only for enum values outside the four named cases, which then sort by name.
            return Items.SortData(ItemsList, a => a.DisplayName);
        }
        /// <summary>
        /// Loads the keep-on list lazily on first use. Returns true when any entry's Name exactly
        /// equals ItemName, using case-sensitive ordinal string comparison.
        /// </summary>
        private bool IsKeepOn(string ItemName)
        {
            if (KeepOnList == null)
            {
                ReadKeepOnValues();
            }
            NameValueColumns item = null;
            var txList = KeepOnList.Where(nv => nv.Name.Equals(ItemName));
            if (txList != null && txList.Any())
            {
                item = txList.First();
            }
            if (item != null)
            {
                return true;
            }
           
            return false;
        }

        public override void DeserializeTools()
        {
            // Without raw tools nothing is built, and Categories keeps whatever value it had.
            if (RawData.tools == null) return;
            try
            {
                // Buckets are created only when missing, so items from this pass are appended to
                // any existing ones.
                if (AllItems == null)
                {
                    AllItems = new TCategory(TUDCategory.SafeToRemove);
                }
                if (UnnecessaryDangerous == null)
                {
                    UnnecessaryDangerous = new TCategory(TUDCategory.UnnecessaryDangerous);
                }
                if (UserChoiceUnknown == null)
                {
                    UserChoiceUnknown = new TCategory(TUDCategory.UserChoiceUnknown);
                }
                foreach (var t in RawData.tools)
                {
                    // Each raw tool becomes a StartupSubtoolResult with this result as parent, and
                    // is recorded in Tools before its items are read.
                    var p = new StartupSubtoolResult(t, this);
                    Tools.Add(p);

                    if (p.Items != null)
                    {
                        foreach (StartupItemBase item in p.Items)
                        {
                            AllItems.Items.Add(item);
                            // Unknown items are grouped with UnnecessaryDangerous. Both filtered
                            // buckets take only items whose Enabled is non-null and true. For
                            // example, an enabled UserChoiceUnknown item whose name is on the
                            // keep-on list lands only in AllItems. Any other category also goes
                            // only to AllItems.
                            switch (item.Category)
                            {
                                case TUDCategory.Unknown:
                                case TUDCategory.UnnecessaryDangerous:
                                    if (item.Enabled != null && (bool)item.Enabled)
                                        UnnecessaryDangerous.Items.Add(item);
                                    break;
                                case TUDCategory.UserChoiceUnknown:
                                    if (!IsKeepOn(item.DisplayName) && item.Enabled != null && (bool)item.Enabled)
                                        UserChoiceUnknown.Items.Add(item);
                                    break;
                            }
                        }
                    }
                }
                // Published order is dangerous, then user choice, then all items. Empty buckets
                // are left out, so the lookups in Analyze may find nothing.
                Categories = new List<TCategory>();
                if (UnnecessaryDangerous.Items.Count > 0)
                {
                    Categories.Add(UnnecessaryDangerous);
                }
                if (UserChoiceUnknown.Items.Count > 0)
                {
                    Categories.Add(UserChoiceUnknown);
                }
                if (AllItems.Items.Count > 0)
                {
                    Categories.Add(AllItems);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged at low priority and swallowed. A failure before the list
                // is rebuilt leaves Categories as it was.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);

            }
        }
    }
}
