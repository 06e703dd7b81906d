/*
 * Maps one JSON record describing an installed program onto typed properties, after the base
 * class's own deserialization has run. Two values are then reworked for display: the estimated
 * size becomes a formatted string, and the install date is converted by a Utils helper.
 */
using System;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using talnenia.Controller;

namespace talnenia.SDKModels
{
    public class SoftwareInventoryItem : BaseProblemItem
    {
        public string Key { get; private set; } // 0|SmartMonitor 2.2
        public string Uninstall { get; private set; } // MsiExec.exe /I{9C62CC8B-B6B7-4E35-8AD3-914EC96A5DEC}
        public string QuietUninstall { get; private set; } // MsiExec.exe /I{9C62CC8B-B6B7-4E35-8AD3-914EC96A5DEC}
        public string ModifyPath { get; private set; } // MsiExec.exe /I{9C62CC8B-B6B7-4E35-8AD3-914EC96A5DEC}
        public long? Root { get; private set; }  //0
        public string Version { get; private set; } // 2.2.1113.01
        public string Publisher { get; private set; } // Trend Micro
        public string InstallDate { get; private set; } // 20111012
        public long? EstimatedSize { get; private set; } // 54448
        public string EstimatedSizeString { get; private set; }
        public bool? IsMicrosoft { get; private set; } // false
        public bool? IsSystemComponent { get; private set; } // false
        public bool? IsWindowsInstaller { get; private set; }  // true

        public SoftwareInventoryItem(Object item, ToolResultModelBase parent)
            : base(item, parent)
        {
        }

        public override void Deserialize()
        {
            // The base deserialization runs first, and the fields below are read only after it.
            base.Deserialize();

            // Only a JObject payload is mapped. For any other RawData, the properties declared
            // here keep their previous values, which is null on a new item.
            if (RawData is JObject)
            {
                // Inventory entries start unselected.
                IsSelected = false;
                Key = RawData.key;
                Uninstall = RawData.uninstall;
                QuietUninstall = RawData.quiet_uninstall;
                ModifyPath = RawData.modify_path;
                Root = RawData.root;
                Version = RawData.version;
                Publisher = RawData.publisher;
                InstallDate = RawData.install_date;
                EstimatedSize = RawData.estimated_size;
                IsMicrosoft = RawData.microsoft;
                IsSystemComponent = RawData.system_component;
                IsWindowsInstaller = RawData.windows_uninstaller;

                // Stays empty unless a positive size is known, so a null, zero or negative
                // EstimatedSize never produces a formatted value.
                EstimatedSizeString = "";
                if (EstimatedSize != null)
                {
                    if (EstimatedSize > 0)
                    {
                        EstimatedSizeString = Utils.FormatBytes(EstimatedSize);
                    }
                }

                // On success, the raw install date is replaced by the string GetDateString
                // returns. If that call throws, the empty catch keeps the raw value, such as
                // 20111012.
                if (!string.IsNullOrEmpty(InstallDate))
                {
                    try
                    {
                        InstallDate = Utils.GetDateString(InstallDate);
                    }
                    catch 
                    { 
                    }
                }
            }
        }
    }
}
