using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace talnenia.SDKModels
{
    public class RegistryCleanerTool : ToolModelBase
    {
        private static ObservableCollection<String> excludedKeys;
        public static ObservableCollection<String> ExcludedKeys
        {
            get
            {
                if (excludedKeys == null)
                {
                    try
                    {
                        dynamic profile = JObject.Parse(SDKModel.ToolManager.GetToolConfig((int)ToolEnum.RegistryCleaner));
                        if (profile?.user_data?.excluded_keys is JArray)
                        {
                            var t = JsonConvert.DeserializeObject<List<String>>(profile.user_data.excluded_keys.ToString());
                            excludedKeys = new ObservableCollection<string>(t);
                        }
                        else
                        {
                            excludedKeys = new ObservableCollection<String>();
                        }
                    }
                    catch (Exception ex)
                    {
#if DEBUG
                        MessageBox.Show(ex.Message);
#endif
                        return new ObservableCollection<String>();
                    }
                }
                return excludedKeys;
            }
        }

        public static void RemoveExcludedItem(String item)
        {
            ExcludedKeys.Remove(item);
            UpdateProfile();
        }

        public static void AddExcludedItem(BaseProblemItem item)
        {
            if (item is RegistryCleanerItem registryCleanerItem)
            {
                String key = registryCleanerItem.DisplayName;
                if (registryCleanerItem.ProblemType == RegProblemType.InvalidValue)
                {
                    key = registryCleanerItem.DisplayName + "\\" + registryCleanerItem.ValueName;
                }
                ExcludedKeys.Add(key);
                UpdateProfile();
            }
        }

        private static void UpdateProfile()
        {
            try
            {
                JObject profile = new JObject { ["excluded_keys"] = JArray.FromObject(ExcludedKeys) };
                SDKModel.ToolManager.UpdateToolConfig((int)ToolEnum.RegistryCleaner, profile.ToString());
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.Message);
#endif
            }
        }

        public RegistryCleanerTool(String profileName) : base(ToolEnum.RegistryCleaner, profileName, null, null) { }
    }

    public class RegistryCleanerToolResult : ToolResultModelBase
    {
        public RegistryCleanerToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

        public override void DeserializeTools()
        {
            if (RawData.tools is JArray)
            {
                foreach (var o in (RawData.tools as JArray))
                {
                    dynamic subtool = new RegistryCleanerSubToolResult(o, this);
                    if (subtool.Items.Count > 0)
                    {
                        Tools.Add(subtool);
                    }
                }
            }
        }

        public override void StoreToolResult(String DBTable, String keyPrefix = "")
        {
            base.StoreToolResult(DBTable, "");
            if (Common.Settings.UserData.SaveUndoRegisrtyTool && Action == ActionEnum.Clean)
            {
                // Backup Registry
                var index = 0;
                var savedNode = Controller.SQLite.UserDBController.Instance.UndoData.Value.RegistrySafetyNet;
                if (savedNode?.Length > 0)
                {
                    Int32.TryParse(Controller.SQLite.UserDBController.Instance.UndoData.Value.RegistrySafetyNet[Controller.SQLite.UserDBController.Instance.UndoData.Value.RegistrySafetyNet.Length - 1].Name, out index);
                }
                index += 1;
                Controller.SQLite.UserDBController.Instance.InsertValue(Controller.ControllerTables.RegistrySafetyNet, index.ToString(), RawData.ToString());
            }
        }
    }

    public class RegistryCleanerSubToolResult : ToolResultModelBase
    {
        public RegistryCleanerSubToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
            if (RawData.items is JArray)
            {
                foreach (var o in (RawData.items as JArray))
                {
                    try
                    {
                        dynamic item = new RegistryCleanerItem(o, this);
                        if (item != null)
                        {
                            String key = item.DisplayName;
                            if (item.ProblemType == RegProblemType.InvalidValue)
                            {
                                key = key + "\\" + item.ValueName;
                            }
                            if (RegistryCleanerTool.ExcludedKeys.Contains(key) == false)
                            {
                                Items.Add(item);
                            }
                        }
                    }
                    catch { }
                }
            }
        }
    }
}
