/*
 * Models one tool's result, parsed from JSON raw data, as a tree of child tool results and problem
 * items. Deserialize reads the header fields from a JObject, creates empty Tools and Items lists,
 * and then fills them through DeserializeTools and DeserializeItems. Selection has three states.
 * Setting IsSelected pushes the value down to the children, and UpdateParentSelection recomputes a
 * parent from its children; the UpdatingChildrens and UpdatingParent flags keep these two cascades
 * from re-entering each other. Results are stored, deleted and recorded as history through
 * UserDBController, using a key built from the tool ID and the profile name.
 */
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic; 
using System.Linq;
using System.Linq.Expressions; 


namespace talnenia.SDKModels
{ 
	public class ToolResultModelBase : BaseProblemItem
	{

		#region Declarations & Properties

		public ActionEnum Action { get; set; }
		public bool NoItemsFound => (this.ItemsFound == 0);
		public ErrorEnum ErrorCode { get; set; }

		public string ProfileName { get; set; }
		public int? ElapsedTime { get; set; }
		public string ActionDescr { get; set; }

		public DateTime TimeStamp { get; private set; }

		public int RepairCredit;
		public int NeedsReboot { get; set; }
		public int RepairCountNew { get; set; }
		public	ToolResultList Tools { get; set; }
		public ProblemItemList Items { get; set; }
		public ListViewColumnList ColumnList { get; set; }

		private	string mResultsOutputText;

		public virtual string ResultsOutputText
		{
			get { return mResultsOutputText; }
			set { mResultsOutputText = value; }
		}

		private BaseProblemItem selectedListItem;
		public BaseProblemItem SelectedListItem
		{
			get { return selectedListItem; }
			set { SetProperty(ref selectedListItem, value); }
		}
		/// <summary>
		/// For optimization actions the count is ItemsRemoved; for all other actions it is the base
		/// item count.
		/// </summary>
		public override string ItemsCount
		{
			get
			{
				if (this.Action == ActionEnum.OPTIMIZATION) return this.ItemsRemoved.ToString();
				else return (base.ItemsCount.ToString());
			}
		}
		
		/// <summary>
		/// Optimization results report the space occupied, while other actions report the space
		/// freed.
		/// </summary>
		public override string TotalSize
		{
			get
			{
				if (this.Action == ActionEnum.OPTIMIZATION)
					return SpaceOccupiedString;
				else return SpaceFreedFmt;
			}
		} 
	#endregion



		#region Selection Actions
		internal void UpdateParentSelection()
		{
			// Returns at once while a downward cascade is setting the children, so the parent is
			// not recomputed halfway through.
			if (UpdatingChildrens) return;
			UpdatingParent = true;

			// The sums are null if either list is null, and the null is then treated as 0 below.
			// For example, with Tools null, both totals become 0, they compare equal, and the
			// parent becomes true.
			int? ToolsTotalItemsCount = Items?.Count + Tools?.Count;
			int? ToolsTotalSelectedCount = Items?.Count(c => c.IsSelected == true) + Tools?.Count(c => c.IsSelected == true);

			int? ToolsTotalNullSelectedCount = Items?.Count(c => c.IsSelected == null) + Tools?.Count(c => c.IsSelected == null);

			// All children selected gives true, any indeterminate or partly selected children give
			// null, and none selected gives false. For example, 2 items with 1 selected and none
			// indeterminate gives null.
			if ((ToolsTotalSelectedCount ?? 0) == (ToolsTotalItemsCount ?? 0))
				this.IsSelected = true;
			else
			if ((ToolsTotalNullSelectedCount ?? 0) > 0) this.IsSelected = null;
			else
			if ((ToolsTotalSelectedCount ?? 0) > 0) this.IsSelected = null;
			else
				this.IsSelected = false;

			UpdatingParent = false;
		}


		private List<string> RegistryExcluded = new List<string>();


		public override bool? IsSelected
		{
			get
			{
				return base.IsSelected;
			}
			set
			{
				// Children are updated only when the change did not come from
				// UpdateParentSelection; otherwise the cascades would loop.
				if (!UpdatingParent)
				{ 
					UpdatingChildrens = true;
					if (Tools != null)
					foreach (ToolResultModelBase item in this.Tools)
					item.IsSelected = value;
 					if (Items != null)
					foreach (BaseProblemItem item in this.Items)
					item.IsSelected = value;
					UpdatingChildrens = false;
				 
				}
				SetProperty(ref isSelected, value);

				// After storing the value, the parent recomputes its own state, and only the root
				// raises change notifications for the aggregate totals.
				Parent?.UpdateParentSelection();
				if (Parent == null)
				{
					base.OnPropertyChanged(() => IsAnySelected);
					base.OnPropertyChanged(() => ItemsSelected);
					base.OnPropertyChanged(() => SizeSelected);
				}
				// A null (indeterminate) state is reported to SelectionChanged as false.
				base.SelectionChanged(this, base.IsSelected ?? false);
			}
		}

		public override long ItemsSelected
		{ 
			get
			{
				// Counts items that are selected or indeterminate, plus the Tools aggregate. Both
				// lists must be non-null, which Deserialize ensures for JObject data.
				return Items.Where(x => x.IsSelected == null || x.IsSelected == true).Select(x=>x.ItemsSelected).Sum() + Tools.ItemsSelected;
			}
		}

		public override long SizeSelected
		{
			get
			{
				// Only an explicit false gives 0; true or null sums the selected size of the
				// children.
				if (IsSelected != null && IsSelected == false)
					return 0;
				else
				{
					return (Items.SizeSelected + Tools.SizeSelected);
				}
			}
		}

		#endregion
		#region Constructors & DeSerialization
		public ToolResultModelBase(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent)
		{
			 
		}

		/// <summary>
		/// Deserialize Raw Data
		/// </summary>
		public virtual void DeserializeItems()
		{
			PopulateViewColumns();
		}
		/// <summary>
		/// Add any sub tools to the Tools list; 
		/// </summary>
		public virtual void DeserializeTools()
		{
	  
			// Only a JArray of tools is read. Each entry's tool_id picks the model type, unknown
			// tools yielding null are skipped, and Parent is set so that selection changes
			// propagate upward.
			if (RawData.tools is JArray)
				foreach (dynamic raw in (IEnumerable<dynamic>)RawData.tools)
				{

					dynamic model = SDKModel.GetResultModel((ToolEnum)raw.tool_id, raw);   
					if (model != null)				{

						model.Parent = this;
						Tools.Add(model);
					} 
				} 
		}
		public override void Deserialize()
		{
			// Reset before the base call; if RawData is not a JObject, the other fields keep their
			// defaults and Tools and Items stay null.
			ErrorCode = ErrorEnum.ERROR_CODE_OK;


			base.Deserialize();
			dynamic data = this.RawData;
			if (data is JObject)
			{
				ToolID = (ToolEnum)data.tool_id;
				ErrorCode = data.error_code;
				ToolName = data.tool_name;
				ActionDescr = data.action_descr;
				ProfileName = data.profile;

				this.Action = data.action;
				this.ElapsedTime = data.elapsed_time;
				this.TimeStamp = data.time_stamp;

				// These optional fields are read only when present as JValue, so results without
				// them keep 0.
				if (((dynamic)data).repair_credit is JValue) this.RepairCredit = ((dynamic)data).repair_credit;
				if (((dynamic)data).needs_reboot is JValue) this.NeedsReboot = ((dynamic)data).needs_reboot;
				if (((dynamic)data).repair_count_new is JValue) this.RepairCountNew = ((dynamic)data).repair_count_new;

				// The lists must exist before DeserializeTools and DeserializeItems run, because
				// those methods add to them.
				this.Tools = new ToolResultList();
				this.Items = new ProblemItemList();
				DeserializeTools();
				DeserializeItems();
			}


		}

		internal override void CleanupRawData()
		{
			base.CleanupRawData();
			// Throws if Items or Tools is null, but null entries inside the lists are skipped.
			foreach (var item in this.Items)
				item?.CleanupRawData();

			foreach (var item in this.Tools)
				item?.CleanupRawData();

		}
		public virtual void StoreToolResult(string DBTable, string keyPrefix = "")
		{
			try
			{
				if (RawData == null) return;
				// The key is the prefix, then ToolID, then "_" and ProfileName, which matches
				// DeleteToolResult so the two act on the same row. Any failure is swallowed.
				string key = $"{keyPrefix}{ToolID}_{ProfileName}";
				UserDBController.Instance.InsertValue(DBTable, key, RawData.ToString());

			}
			catch
			{
			}
		}
		#endregion 
		public virtual void PopulateViewColumns()
		{
			this.ColumnList = new ListViewColumnList();

			this.ColumnList.Add(new ListViewColumn { Header = "Display Name", DataField = "DisplayName" });
			this.ColumnList.Add(new ListViewColumn { Header = "Description", DataField = "Description" });
		}

		


		/// <summary>
		/// Adds every non-null descendant tool depth-first, whatever its IsSelected state, into one
		/// shared dictionary; Dictionary.Add throws if two descendants share a ToolID.
		/// </summary>
		public virtual Dictionary<ToolEnum, ToolResultModelBase> GetSelectedTools(Dictionary<ToolEnum, ToolResultModelBase> dic = null)
		{
			if (dic == null)
				dic = new Dictionary<ToolEnum, ToolResultModelBase>();

			if (Tools == null) return dic;
			foreach (ToolResultModelBase item in Tools)
			{
				if (item != null)
				{
					dic.Add(item.ToolID, item);
					item.GetSelectedTools(dic);					
				}
				
			}
			return dic;

		}

		/// <summary>
		/// Builds a dynamic object with tool_id, a list of child tools and a list of items; the
		/// tools and items entries are present only when their lists are non-empty.
		/// </summary>
		internal virtual dynamic GetSelectedItems()
		{
			ExpandoObjectConverter converter = new ExpandoObjectConverter();

			dynamic selected = new ExpandoObject();

			selected.tool_id = this.ToolID;

			if (Tools?.Count > 0)
			{
				selected.tools = new List<ExpandoObject>();
				foreach (ToolResultModelBase item in this.Tools)
				{
					if (item != null && item.ToolID != ToolEnum.TOOL_NULL)
					{
						try
						{
							dynamic obj = item.GetSelectedItems();
							// The child's object is built before the check, and null counts as
							// selected; if a child throws, only that child is dropped.
							if (item.IsSelected ?? true)
								selected.tools.Add(obj);
						}
						catch (Exception)
						{
						}
					}
				}
			}



			if (Items?.Count > 0)
			{
				selected.items = new List<ExpandoObject>();
				foreach (BaseProblemItem item in this.Items)
				{
					// Items go in when selected, indeterminate or excluded. Their own RawData is
					// changed to carry the excluded and selected flags, then copied through JSON
					// into an ExpandoObject.
					if ((item.IsSelected ?? true) || item.IsExcluded)
					{
						if (item.RawData is JObject)
						{

							item.RawData.excluded = item.IsExcluded;
							item.RawData.selected = item.IsSelected ?? true;
							dynamic obj = JsonConvert.DeserializeObject<ExpandoObject>(item.RawData.ToString(), converter);
							selected.items.Add(obj);
						}

					}
				}
			}
			return selected;
		}

		public virtual void RecordHistory(string historyType = "")
		{ 

			if (Action == ActionEnum.INVALID) return;
			try
			{
				int  results;
				// A non-numeric ItemsCount parses to 0, so no history row is written, just as with
				// zero results.
				int.TryParse(ItemsCount,out results);
				if (results > 0)
					UserDBController.Instance.InsertHistory(((int)ToolID).ToString(), this.ShortName, ItemsCount, historyType, TimeStamp.Ticks.ToString(), ActionDescr);
			}
			catch { }
	
		}

		public virtual void DeleteToolResult(string DBTable, string keyPrefix = "")
		{
			try
			{
				// Uses the same key format as StoreToolResult, and any failure is swallowed.
				string key = $"{keyPrefix}{ToolID}_{ProfileName}";
				UserDBController.Instance.DeleteValue (DBTable, key);
				  
			}
			catch
			{
			}
		}

	}
}
