/*
 * Keeps one shared list of display names excluded from internet cleaning. The list is loaded
 * lazily from the stored configuration of the INTERNET_CLEANER tool and written back after each
 * add or remove. Every instance shares this static list. The constructor only passes the tool id
 * and profile name to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace talnenia.SDKModels
{
    public class InternetCleanerTool : ToolModelBase
    {
        private static ObservableCollection<string> excludedItems;
        public static ObservableCollection<string> ExcludedItems 
        {
            get
            {
                if (excludedItems == null)
                {
                    try
                    {
                        // parse excluded_items from tool configuration data
                        dynamic configData = JObject.Parse(SDKModel.ToolManager.GetToolConfig((int)ToolEnum.INTERNET_CLEANER));
                        // The null-conditional chain yields null when user_data or excluded_items
                        // is absent, so a config without the list gives an empty collection.
                        if (configData?.user_data?.excluded_items is JArray)
                        {
                            excludedItems = new ObservableCollection<string>(JsonConvert.DeserializeObject<List<string>>(configData.user_data.excluded_items.ToString()));
                        }
                        else
                        {
                            excludedItems = new ObservableCollection<string>();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On a parse or lookup failure, an empty collection is returned without
                        // being cached, so the next access tries the load again.
                        return new ObservableCollection<string>();
                    }
                }

                return excludedItems;
            }
        }

        public static void RemoveExcludedItem(string item)
        {
            ExcludedItems.Remove(item);
            UpdateProfile();
        }

        public static void AddExcludedItem(BaseProblemItem item)
        {
            string display = item.DisplayName;
            // No duplicate check is made, so the same name can be added twice.
            ExcludedItems.Add(display);
            UpdateProfile();
        }

        private static void UpdateProfile()
        {
            try
            {
                // Builds an object holding only excluded_items from the cached list and hands its
                // JSON text to the tool manager as the config update.
                JObject excludedItemJson = new JObject
                {
                    ["excluded_items"] = JArray.FromObject(excludedItems)
                };
                SDKModel.ToolManager.UpdateToolConfig((int)ToolEnum.INTERNET_CLEANER, excludedItemJson.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        static InternetCleanerTool()
        {
        }

        public InternetCleanerTool(string profileName)
            : base(ToolEnum.INTERNET_CLEANER, profileName)
        {
        }

    }//End of InternetCleanerTool
}
