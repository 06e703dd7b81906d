/*
 * Deserializes a startup registry entry: the file-level reading runs first, then enabled,
 * is_running, root, key and item_name are taken from the JSON object, and ItemsFound is set to
 * one.
 */
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class StartupRegistryItem : StartupFileItem
    {
        public long Root { get; private set; }

        public string KeyName { get; private set; }

        public string ValueName { get; private set; }

        public StartupRegistryItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();

            try
            {
                if (this.RawData is JObject)
                {
                    if ((this.RawData.enabled as JValue) is JValue)
                    {
                        this.Enabled = (bool)this.RawData.enabled;
                    }

                    if ((this.RawData.is_running as JValue) is JValue)
                    {
                        this.IsRunning = (bool)this.RawData.is_running;
                    }

                    // Root keeps its previous value, zero on a new item, when root is absent or
                    // not a plain value.
                    if ((this.RawData.root as JValue) is JValue)
                    {
                        this.Root = (long)this.RawData.root;
                    }

                    this.KeyName = (string)this.RawData.key;
                    this.ValueName = (string)this.RawData.item_name;
                    // Reached only when every earlier read succeeded; a throwing cast jumps to the
                    // catch, leaving this count and any later fields unassigned.
                    this.ItemsFound = 1;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(talnenia.Common.CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
            }
        }
    }
}
