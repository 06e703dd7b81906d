/*
 * Wraps one JSON record of a tool result as a bindable item. The constructor stores the raw
 * dynamic data and the parent, then Deserialize copies the known fields into properties and
 * formats the byte counts. Selection is tri-state. Setting IsSelected raises the change, asks the
 * parent to re-evaluate its own state, then reports the change to OnItemSelection or, if no
 * handler is set, up to the parent. A null selection counts as selected for the totals.
 */
using talnenia.SDK.Interop;
using SMCommon;

using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;

using System;
using System.Windows;
using System.Windows.Threading;

namespace talnenia.SDKModels {


	public class BaseProblemItem : BindableBase {

		/// <summary>
		/// Dynamic, so member access such as RawData.verb is resolved at runtime; fields are only
		/// read while it holds a JObject.
		/// </summary>
		internal dynamic RawData;
		protected bool UpdatingChildrens = false;
		protected bool UpdatingParent = false;
		public ToolResultModelBase Parent;
		private string mDisplayName;
		private string mShortName;

		private bool isExcluded;

		/// <summary>
		/// Deserialize writes this field directly, so construction raises no notification and
		/// triggers no parent update.
		/// </summary>
		protected bool? isSelected;
		public ToolEnum ToolID {
			get; set;
		}

		public string ToolName {
			get; set;
		}

		public string Description {
			get; set;
		}

		public long SpaceOccupied {
			get; set;
		}

		public long HealthScore {
			get; set;
		}

		public string SpaceOccupiedString {
			get; set;
		}

		public long ItemsRemoved {
			get; set;
		}

		public long SpaceFreed {
			get; set;
		}

		public string SpaceFreedFmt {
			get; set;
		}

		public long ItemsSkipped {
			get; set;
		}

		public long SpaceSkipped {
			get; set;
		}

		public string SpaceSkippedFmt {
			get; set;
		}

		public virtual string DisplayName {
			get { return mDisplayName; }
			set { mDisplayName = value; }
		}

		public virtual string ShortName {
			get { return mShortName; }
			set { mShortName = value; }
		}

		public bool IsVisible {
			get {
				// With no explicit selection the item is visible unless excluded; an explicit
				// false hides it even if it is not excluded.
				if (IsSelected == null) {
					return !IsExcluded;
				} else {
					return IsSelected.GetValueOrDefault();
				}
			}
		}

		public virtual string ItemsCount {
			get {
				return ItemsFound.ToString();
			}
		}

		public virtual string TotalSize {
			get {
				return Controller.Utils.FormatBytes(SpaceOccupied);
			}
		}

		#region Selection properties



		public ToolResultSelectionHandler OnItemSelection {
			get; set;
		}

		public string Verb {
			get; set;
		}

		public long ItemsFound {
			get; set;
		}

		public virtual long ItemsSelected {
			get {
				// A null selection counts as selected: this gives 1, and SizeSelected gives the
				// full SpaceOccupied.
				return (this.IsSelected ?? true) ? 1 : 0;
			}
		}

		public virtual long SizeSelected {
			get {
				return ((this.IsSelected ?? true) ? SpaceOccupied : 0);
			}
		}


		public bool IsExcluded {
			get { return isExcluded; }
			set { SetProperty(ref isExcluded, value); }
		}

		public virtual bool? IsSelected {
			get {
				return isSelected;
			}

			set {
				// The new value is stored first, so the parent sees it when it recomputes.
				SetProperty(ref isSelected, value);

				// Ask our parent to re-evaluate its own state and let it eval it's parent, etc
				Parent?.UpdateParentSelection();
				// A root item has no parent to refresh IsAnySelected, so it raises that change
				// itself.
				if (Parent == null)
					OnPropertyChanged(() => this.IsAnySelected);
				// A null selection reaches handlers as false.
				SelectionChanged(this, ((bool?)this.isSelected) ?? false);
			}
		}

		public bool IsAnySelected {
			get {
				return this.IsSelected ?? true;
			}
		}

		#endregion Selection properties



		#region Constructor
		public BaseProblemItem(object item, ToolResultModelBase parent) {
			RawData = item;
			Parent = parent;
			// Deserialize is virtual, so an override runs before the derived constructor body.
			Deserialize();
		}

		public virtual void Deserialize() {
			try {
				// Each field is copied only when it is a JValue, so absent fields keep their
				// defaults. A failing cast throws into the empty catch, and fields after it stay
				// unset.
				if (RawData is JObject) {
					isSelected = true;
					IsExcluded = false;
					if ((RawData.verb) is JValue) {
						Verb = (string)RawData.verb;
					}
					if ((RawData.display_name) is JValue) {
						// Written to the backing field, bypassing any DisplayName override;
						// ShortName goes through its setter.
						mDisplayName = (string)RawData.display_name;
					}
					if ((RawData.description) is JValue) {
						Description = (string)RawData.description;
					}

					if ((RawData.short_name) is JValue) {
						ShortName = (string)RawData.short_name;
					}

					if ((RawData.items_found) is JValue) {
						ItemsFound = (long)RawData.items_found;
					}

					if ((RawData.space_occupied) is JValue) {
						SpaceOccupied = (long)RawData.space_occupied;
						// Formatted once here, unlike TotalSize, which reformats SpaceOccupied on
						// every read.
						SpaceOccupiedString = Controller.Utils.FormatBytes(SpaceOccupied);
					}

					if ((RawData.items_deleted) is JValue) {
						ItemsRemoved = (long)RawData.items_deleted;
					}
					if ((RawData.space_freed) is JValue) {
						SpaceFreed = (long)RawData.space_freed;
						SpaceFreedFmt = Controller.Utils.FormatBytes(SpaceFreed);
					}

					if ((RawData.items_skipped) is JValue) {
						ItemsSkipped = (long)RawData.items_skipped;
					}

					if ((RawData.space_skipped) is JValue) {
						SpaceSkipped = (long)RawData.space_skipped;
						SpaceSkippedFmt = Controller.Utils.FormatBytes(SpaceSkipped);
					}

					if((RawData.score) is JValue) {
						HealthScore = (long)RawData.score;
					}
				}

			}
			catch (Exception) {
			}
		}

		#endregion Constructor

		public override string ToString() {
			// Returns empty once CleanupRawData has nulled RawData.
			if (RawData is JObject) {
				return RawData.ToString();
			} else
				return string.Empty;
		}

		internal virtual void CleanupRawData() {
			// Once we've deserialized, we don't need this anymore								
			RawData = null;
		}

		internal virtual void SelectionChanged(BaseProblemItem item, bool value) {
			// A handler takes precedence. Otherwise the change bubbles to the parent, and a root
			// without a handler drops it.
			if (OnItemSelection == null) {
				Parent?.SelectionChanged(item, value);
			} else {
				OnItemSelection?.Invoke(item, value);
			}
		}

		/// <summary>
		/// Empty by default; subclasses override it.
		/// </summary>
		public virtual void UpdateExclusions() {
		}
	}
}
