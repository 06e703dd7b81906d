// Stand-in for the vendor's native tool engine (talnenia.SDK.Interop.ToolManagerClass, the COM class the tool service
// process serves): the tool configuration and the engine state every client shares, as with the one out-of-process server.
// The engine folder (Folder: set in code, else the FolderVariable environment variable, else ProgramData\talnenia\ToolEngine)
// keeps them for every program and run: config.json (what UpdateToolConfig saves: each tool's user data, the profile
// selections, the profiles clients named), Found/<tool id>.json (what the engine holds for a tool: SetFoundData) and
// Undo/<tool id>.json (what repairs took out), read and written on each call.
// It changes nothing on the machine: what an analysis reports is what the engine holds, repairs and rollbacks only move
// items within that state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDK.Interop
{
    public class ToolManagerClass : ToolManager
    {
        /// <summary>
        /// Environment variable naming the engine folder (read when Folder is not set)
        /// </summary>
        public const string FolderVariable = "TALNENIA_TOOLENGINE_DIR";

        private static string folder;

        /// <summary>
        /// The engine folder: set here, else the FolderVariable environment variable, else ProgramData\talnenia\ToolEngine
        /// </summary>
        public static string Folder
        {
            get { return vsecapi.VSEEngine.ChooseFolder(folder, FolderVariable, "ToolEngine"); }
            set { folder = value; }
        }

        public string GetToolConfig(int ToolID)
        {
            return ToolEngineState.GetConfig(ToolID);
        }

        public void UpdateToolConfig(int ToolID, string Config)
        {
            ToolEngineState.UpdateConfig(ToolID, Config);
        }

        public object GetTool(int ToolID)
        {
            return ToolEngineState.IsKnown(ToolID) ? new ToolClass(ToolID) : null;
        }

        /// <summary>
        /// The language of the engine's texts: this engine has English texts only
        /// </summary>
        public string Locale
        {
            set { }
        }

        /// <summary>
        /// Profile definitions handed to the engine (SDKModel.SetProfile, which nothing calls): this engine knows its own
        /// </summary>
        public byte[] Profiles
        {
            set { }
        }

        public string MetaData
        {
            get { return ToolEngineState.GetMetaData(); }
        }

        /// <summary>
        /// Stand-in only: what the engine finds on this machine for a tool (the real engine scans the machine). A JSON object
        /// with the tool's result keys, e.g. items[], drives[], firewall[], tcp_parameters; null or "" forgets it. It is kept
        /// as the file Found/&lt;tool id&gt;.json in the engine folder, which can be written by hand as well.
        /// </summary>
        public static void SetFoundData(int ToolID, string Data)
        {
            ToolEngineState.SetFound(ToolID, Data);
        }
    }

    /// <summary>
    /// The engine's tools, their configuration and what it holds for each
    /// </summary>
    internal static class ToolEngineState
    {
        internal static readonly object Sync = new object();

        internal const int RepairCredit = 1;

        // tool id: display name, short name
        private static readonly Dictionary<int, string[]> Names = new Dictionary<int, string[]>
        {
            { 30, new[] { "Internet Cleaner", "Internet junk" } },
            { 31, new[] { "Internet Explorer", "Internet Explorer" } },
            { 32, new[] { "Microsoft Edge", "Edge" } },
            { 33, new[] { "Google Chrome", "Chrome" } },
            { 34, new[] { "Mozilla Firefox", "Firefox" } },
            { 35, new[] { "Opera", "Opera" } },
            { 36, new[] { "Safari", "Safari" } },
            { 40, new[] { "Windows Cleaner", "Windows junk" } },
            { 41, new[] { "Recycle Bin", "Recycle Bin" } },
            { 42, new[] { "Certificates", "Certificates" } },
            { 50, new[] { "Junk Cleaner", "Junk files" } },
            { 60, new[] { "Registry Cleaner", "Registry" } },
            { 61, new[] { "Application paths", "App paths" } },
            { 62, new[] { "File extensions", "Extensions" } },
            { 63, new[] { "Shared DLLs", "Shared DLLs" } },
            { 90, new[] { "Startup Optimizer", "Startup" } },
            { 91, new[] { "Startup registry entries", "Registry" } },
            { 92, new[] { "Startup folders", "Folders" } },
            { 93, new[] { "Scheduled tasks", "Tasks" } },
            { 94, new[] { "Services", "Services" } },
            { 100, new[] { "System Analysis", "Analysis" } },
            { 110, new[] { "PC Cleanup", "PC Cleanup" } },
            { 111, new[] { "Quick Cleanup", "Quick Cleanup" } },
            { 130, new[] { "Security Optimizer", "Security" } },
            { 131, new[] { "Windows security settings", "Windows" } },
            { 132, new[] { "Network security settings", "Network" } },
            { 140, new[] { "Memory Mechanic", "Memory" } },
            { 150, new[] { "Security Information", "Security" } },
            { 160, new[] { "Stored Passwords", "Passwords" } },
            { 170, new[] { "Software Inventory", "Software" } },
            { 180, new[] { "Storage Information", "Storage" } },
            { 181, new[] { "Memory Information", "Memory" } },
            { 182, new[] { "System Information", "System" } },
            { 190, new[] { "Disk Defragmenter", "Defrag" } },
            { 200, new[] { "AcceleWrite", "AcceleWrite" } },
            { 210, new[] { "Search and Recover", "Recover" } },
            { 220, new[] { "Drive Scrubber", "Drive Scrubber" } },
            { 230, new[] { "Duplicate Files", "Duplicates" } },
            { 240, new[] { "Incinerator", "Incinerator" } },
            { 250, new[] { "System Restore", "Restore" } },
            { 260, new[] { "Reliability", "Reliability" } },
            { 270, new[] { "System Clutter", "Clutter" } },
            { 290, new[] { "Privacy Shield", "Privacy" } },
            { 400, new[] { "NetBooster", "NetBooster" } },
            { 410, new[] { "Connection Repair", "Connection" } },
            { 8050, new[] { "Startup Optimizer Recommendation", "Startup" } },
        };

        private static readonly Dictionary<int, int[]> SubTools = new Dictionary<int, int[]>
        {
            { 100, new[] { 30, 40, 60, 90, 130, 160, 290, 140, 190, 410, 400 } },
            { 110, new[] { 30, 40, 50 } },
            { 111, new[] { 30, 40, 50 } },
            { 30, new[] { 31, 32, 33, 34, 35, 36 } },
            { 40, new[] { 41, 42 } },
            { 60, new[] { 61, 62, 63 } },
            { 90, new[] { 91, 92, 93, 94 } },
            { 130, new[] { 131, 132 } },
        };

        // the junk cleaner's patterns when the user has none of its own
        private static readonly string[][] DefaultPatterns =
        {
            new[] { "*.tmp", "Temporary files" },
            new[] { "*.bak", "Backup files" },
            new[] { "*.old", "Old versions of files" },
            new[] { "*.chk", "Disk check fragments" },
            new[] { "*.dmp", "Memory dumps" },
        };

        private static readonly HashSet<string> ProfileNames = new HashSet<string>
        {
            "Default", "default", "recommended", "deep", "quick", "wizard", "activecare", "HomePage", "system_drive",
            "ToolModel-StorageInfo", "ToolModel-DiskDefrag", "ToolModel-OptimizedDiskDefrag"
        };

        #region Tools

        internal static bool IsKnown(int toolID)
        {
            return Names.ContainsKey(toolID);
        }

        internal static string DisplayName(int toolID)
        {
            string[] names;
            if (Names.TryGetValue(toolID, out names))
            {
                return names[0];
            }
            var pattern = Patterns(Read<JObject>("config.json")).FirstOrDefault(p => (int)p["tool_id"] == toolID);
            return pattern != null ? string.Format("{0}  {1}", pattern["mask"], pattern["tool_name"]) : "Tool " + toolID;
        }

        internal static string ShortName(int toolID)
        {
            string[] names;
            return Names.TryGetValue(toolID, out names) ? names[1] : DisplayName(toolID);
        }

        /// <summary>
        /// The sub-tools of a tool under a profile, with the selection the user saved
        /// </summary>
        internal static List<JObject> GetSubTools(int toolID, string profile)
        {
            var config = Read<JObject>("config.json");
            var list = new List<JObject>();
            if (toolID == (int)ToolEnum.JunkCleaner)
            {
                foreach (var pattern in Patterns(config))
                {
                    var tool = (JObject)pattern.DeepClone();
                    // a saved selection wins over the pattern's own
                    tool["selected"] = Saved(config, toolID, profile, (int)pattern["tool_id"]) ?? (bool?)pattern["selected"] != false;
                    list.Add(tool);
                }
                return list;
            }

            int[] ids;
            if (SubTools.TryGetValue(toolID, out ids))
            {
                foreach (int id in ids)
                {
                    list.Add(new JObject { ["tool_id"] = id, ["selected"] = Saved(config, toolID, profile, id) ?? true });
                }
            }
            return list;
        }

        private static bool? Saved(JObject config, int toolID, string profile, int subToolID)
        {
            return (bool?)config["selections"]?[toolID + "/" + profile + "/" + subToolID];
        }

        private static IEnumerable<JObject> Patterns(JObject config)
        {
            var wizard = GetUserData(config, (int)ToolEnum.JunkCleaner)["search_patterns"]?["wizard"] as JObject;
            if (wizard != null && wizard.HasValues)
            {
                return wizard.Properties().Select(p => p.Value).OfType<JObject>();
            }
            return DefaultPatterns.Select((p, i) => new JObject
            {
                ["selected"] = true,
                ["tool_id"] = i + 1,
                ["mask"] = p[0],
                ["tool_name"] = p[1],
            });
        }

        #endregion

        #region Configuration

        /// <summary>
        /// A profile a client names becomes one of every tool's profiles
        /// </summary>
        internal static void AddProfile(string profile)
        {
            lock (Sync)
            {
                var config = Read<JObject>("config.json");
                if (AddProfile(config, profile))
                {
                    Write("config.json", config);
                }
            }
        }

        private static bool AddProfile(JObject config, string profile)
        {
            var added = ToolRun.Child<JArray>(config, "profiles");
            if (string.IsNullOrEmpty(profile) || ProfileNames.Contains(profile) || added.Values<string>().Contains(profile))
            {
                return false;
            }
            added.Add(profile);
            return true;
        }

        internal static string GetMetaData()
        {
            var subOnly = new HashSet<int>(SubTools.Where(s => s.Key != 100 && s.Key != 110 && s.Key != 111).SelectMany(s => s.Value));
            var tools = new JArray(Names.Keys.Where(id => !subOnly.Contains(id)).Select(id => new JObject { ["tool_id"] = id }));
            return new JObject { ["tools"] = tools }.ToString(Formatting.None);
        }

        internal static string GetConfig(int toolID)
        {
            lock (Sync)
            {
                if (!IsKnown(toolID))
                {
                    return string.Empty;
                }

                var config = Read<JObject>("config.json");
                var profiles = new JArray();
                foreach (var name in ProfileNames.Concat(ToolRun.Child<JArray>(config, "profiles").Values<string>()))
                {
                    var profile = new JObject
                    {
                        ["profile"] = name,
                        ["options"] = new JObject { ["repair_credit"] = RepairCredit },
                    };
                    var tools = GetSubTools(toolID, name);
                    if (tools.Count > 0)
                    {
                        profile["tools"] = new JArray(tools);
                    }
                    profiles.Add(profile);
                }

                var userData = (JObject)GetUserData(config, toolID).DeepClone();
                if (toolID == (int)ToolEnum.JunkCleaner)
                {
                    var wizard = new JObject();
                    foreach (var pattern in Patterns(config))
                    {
                        wizard[((int)pattern["tool_id"]).ToString()] = pattern.DeepClone();
                    }
                    userData["search_patterns"] = new JObject { ["wizard"] = wizard };
                }

                string display = DisplayName(toolID);
                var result = new JObject
                {
                    ["tool_id"] = toolID,
                    ["tool_name"] = display.Replace(" ", ""),
                    ["display_name"] = display,
                    ["short_name"] = ShortName(toolID),
                    ["description"] = display,
                    ["problem_description"] = display + " found problems",
                    ["verb"] = "Repair",
                    ["enabled"] = true,
                    ["selected"] = true,
                    ["profiles"] = profiles,
                    ["user_data"] = userData,
                };
                return result.ToString(Formatting.None);
            }
        }

        /// <summary>
        /// Saves what a client sends: "selected_items" {profile: {sub-tool id: {selected}}} is the sub-tool selection of a
        /// profile; any other key is user data (an array replaces the list, an object adds its values to it; an empty
        /// junk pattern set brings the default patterns back).
        /// </summary>
        internal static void UpdateConfig(int toolID, string config)
        {
            lock (Sync)
            {
                var update = JObject.Parse(config);
                var saved = Read<JObject>("config.json");
                var userData = GetUserData(saved, toolID);
                foreach (var property in update.Properties())
                {
                    if (property.Name == "selected_items" && property.Value is JObject)
                    {
                        foreach (var profile in ((JObject)property.Value).Properties())
                        {
                            AddProfile(saved, profile.Name);
                            foreach (var tool in ((JObject)profile.Value).Properties())
                            {
                                ToolRun.Child<JObject>(saved, "selections")[toolID + "/" + profile.Name + "/" + tool.Name] = (bool?)tool.Value["selected"] ?? true;
                            }
                        }
                    }
                    else if (property.Name == "search_patterns" && !(property.Value["wizard"]?.HasValues ?? false))
                    {
                        userData.Remove("search_patterns");
                    }
                    else if (property.Value is JObject && userData[property.Name] is JArray)
                    {
                        var list = (JArray)userData[property.Name];
                        foreach (var value in ((JObject)property.Value).Properties().Select(p => p.Value))
                        {
                            if (!list.Any(v => JToken.DeepEquals(v, value)))
                            {
                                list.Add(value.DeepClone());
                            }
                        }
                    }
                    else
                    {
                        userData[property.Name] = property.Value.DeepClone();
                    }
                }
                Write("config.json", saved);
            }
        }

        private static JObject GetUserData(JObject config, int toolID)
        {
            return ToolRun.Child<JObject>(ToolRun.Child<JObject>(config, "user_data"), toolID.ToString());
        }

        #endregion

        #region What the engine holds

        internal static void SetFound(int toolID, string data)
        {
            lock (Sync)
            {
                Write(FoundFile(toolID), string.IsNullOrEmpty(data) ? new JObject() : JObject.Parse(data));
            }
        }

        internal static JObject GetFound(int toolID)
        {
            return Read<JObject>(FoundFile(toolID));
        }

        internal static void SaveFound(int toolID, JObject found)
        {
            Write(FoundFile(toolID), found);
        }

        internal static JArray GetUndo(int toolID)
        {
            return Read<JArray>(Path.Combine("Undo", toolID + ".json"));
        }

        internal static void SaveUndo(int toolID, JArray undo)
        {
            Write(Path.Combine("Undo", toolID + ".json"), undo);
        }

        private static string FoundFile(int toolID)
        {
            return Path.Combine("Found", toolID + ".json");
        }

        #endregion

        #region Files

        /// <summary>
        /// A file of the engine folder; empty when there is none
        /// </summary>
        private static T Read<T>(string name) where T : JContainer, new()
        {
            lock (Sync)
            {
                string path = Path.Combine(ToolManagerClass.Folder, name);
                return File.Exists(path) ? (T)JToken.Parse(File.ReadAllText(path)) : new T();
            }
        }

        /// <summary>
        /// Writes a file of the engine folder; one that would hold no value (only empty lists or objects) is removed
        /// </summary>
        private static void Write(string name, JContainer value)
        {
            lock (Sync)
            {
                string path = Path.Combine(ToolManagerClass.Folder, name);
                if (value.Descendants().OfType<JValue>().Any())
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, value.ToString());
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        #endregion
    }
}
