/*
 * Keeps the cleaning tool's junk-file search patterns in one static, lazily loaded collection and
 * saves every change back to the tool's configuration as JSON. The list is parsed from the stored
 * config on first use, or again whenever it is empty. Adding, updating, removing and resetting all
 * edit that shared list and then call UpdateProfile to save it. A sub-tool type builds a
 * selectable entry from one pattern's config and registers it in a flat lookup keyed by tool id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
	public class JunkCleanerTool : ToolModelBase
	{
		static ObservableCollection<JunkFilePattern> searchPatterns;

		public static ObservableCollection<JunkFilePattern> SearchPatterns
		{
			get
			{
				// Reloads whenever the cache is empty, so after SetDefaultPatterns clears it, the
				// next read parses the stored config again.
				if (searchPatterns == null || searchPatterns.Count <= 0)
				{
					try
					{
						var json = JObject.Parse(SDKModel.ToolManager.GetToolConfig((int)ToolEnum.TE_CLEAN));
						// Each property value under user_data, search_patterns, wizard becomes one
						// pattern, and the property names are ignored; if the path is missing, an
						// empty list is cached.
						var items = json["user_data"]?["search_patterns"]?["wizard"] as JObject;
						if (items != null)
						{
							List<JunkFilePattern> tmpPattern = new List<JunkFilePattern>();
							foreach (JProperty item in items.Properties())
							{
								JunkFilePattern taskItem = new JunkFilePattern(item.Value as JObject);
								tmpPattern.Add(taskItem);
							}
							searchPatterns = new ObservableCollection<JunkFilePattern>(tmpPattern);
						}
						else
						{
							searchPatterns = new ObservableCollection<JunkFilePattern>();
						}
					}
					catch (Exception ex)
					{
						Debug.WriteLine(ex);
						// On a parse failure, an empty list is returned without being stored in
						// the field, so changes made to it are not kept.
						return new ObservableCollection<JunkFilePattern>();
					}
				}
				return searchPatterns;
			}
		}

		public static void RemoveSearchPattern(JunkFilePattern item)
		{
			SearchPatterns.Remove(item);
			UpdateProfile();
		}

		public static void AddOrUpdatePattern(JunkFilePattern item)
		{
			bool bAdd = true;
			int maxId = 0;

			// A pattern with the same Id gets the new mask and description. Otherwise the item is
			// appended with one more than the highest Id: Ids 2 and 5 give 6, and an empty list
			// gives 1.
			foreach (JunkFilePattern pattern in SearchPatterns)
			{
				maxId = Math.Max(maxId, pattern.Id);
				if (pattern.Id == item.Id)
				{
					pattern.Mask = item.Mask;
					pattern.Description = item.Description;
					bAdd = false;
				}
			}
			if (bAdd)
			{
				item.Id = maxId + 1;
				SearchPatterns.Add(item);
			}

			UpdateProfile();
		}

		public static void SetDefaultPatterns()
		{
			searchPatterns?.Clear();
			UpdateProfile();
		}


		private static void UpdateProfile()
		{
			try
			{
				JObject searchPatternsJObject = new JObject();
				foreach (JunkFilePattern item in searchPatterns)
				{
					// Entries are keyed by their Id as text, so if two patterns share an Id, only
					// the last one is written.
					searchPatternsJObject[item.Id.ToString()] = new JObject
					{
						["selected"] = item.Selected,
						["tool_id"] = item.Id,
						["mask"] = item.Mask,
						["tool_name"] = item.Description,
					};
				}

				JObject configJObject = new JObject
				{
					["search_patterns"] = new JObject
					{
						["wizard"] = searchPatternsJObject
					}
				};

				SDKModel.ToolManager.UpdateToolConfig((int)ToolEnum.TE_CLEAN, configJObject.ToString());
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
			}
		}


		public JunkCleanerTool(string profileName = "wizard", Dictionary<int, ToolModelBase> flatToolList = null, ToolModelBase parent = null)
			: base(ToolEnum.TE_CLEAN, profileName, flatToolList, parent)
		{
		}

	}

	public class JunkCleanerSubTool : ToolModelBase
	{
		public JunkCleanerSubTool(dynamic tool, Dictionary<int, ToolModelBase> flatToolList, ToolModelBase parent, bool selected)
		{
			RawConfig = tool;
			ToolID = (ToolEnum)tool.tool_id;
			// The mask and the name are joined with two spaces to form the label.
			DisplayName = string.Format("{0}  {1}", tool.mask, tool.tool_name);
			Description = tool.tool_name;
			IsEnabled = true;
			Parent = parent;
			isSelected = selected;

			FlatToolList = flatToolList;
			if (FlatToolList == null)
			{
				FlatToolList = new Dictionary<int, ToolModelBase>();
			}
			// Dictionary.Add throws if a tool with this id is already registered in the lookup.
			FlatToolList.Add((int)(ToolID), this);
		}
	}
}
