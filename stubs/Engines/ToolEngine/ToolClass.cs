// Stand-in for the vendor's native tool engine: the tool object ToolManager.GetTool returns (ITool with its connection point
// for IToolProgressSink). PerformAction runs synchronously: it calls the advised sinks (ActionBegin, ItemFound, UpdatePath,
// ActionProgress, CustomData, ActionEnd; as through COM, a sink that throws only fails its own call), stops when a sink's
// QueryCancel says so, and sets Result to the JSON result the tool models parse. It changes nothing on the machine: it
// reports and changes only the engine's own state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDK.Interop
{
    internal sealed class ToolClass : ITool, IConnectionPointContainer, IConnectionPoint
    {
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        private const int CONNECT_E_CANNOTCONNECT = unchecked((int)0x80040202);

        private readonly int toolID;
        private readonly Dictionary<int, IToolProgressSink> sinks = new Dictionary<int, IToolProgressSink>();
        private int nextCookie = 1;
        private string profile = "";
        private JObject param = new JObject();
        private string result;

        internal ToolClass(int toolID)
        {
            this.toolID = toolID;
        }

        #region ITool

        public int SetActiveProfile(string Profile, string Param)
        {
            JObject parsed;
            if (!TryParse(Param, out parsed))
            {
                return E_INVALIDARG;
            }
            profile = Profile ?? "";
            param = parsed;
            ToolEngineState.AddProfile(profile);
            return 0;
        }

        public void PerformAction(int Action, string Param, object Reserved)
        {
            JObject parsed;
            if (!string.IsNullOrEmpty(Param) && TryParse(Param, out parsed))
            {
                param = parsed;
            }
            List<IToolProgressSink> advised;
            lock (sinks)
            {
                advised = sinks.Values.ToList();
            }
            result = new ToolRun(toolID, (ActionEnum)Action, profile, param, advised).Execute().ToString(Formatting.None);
        }

        public string Result
        {
            get { return result; }
        }

        private static bool TryParse(string json, out JObject parsed)
        {
            parsed = new JObject();
            if (string.IsNullOrWhiteSpace(json))
            {
                return true;
            }
            try
            {
                parsed = JObject.Parse(json);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        #endregion

        #region Connection point

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IToolProgressSink).GUID)
            {
                throw new COMException("No connection point for this interface", CONNECT_E_NOCONNECTION);
            }
            ppCP = this;
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(IToolProgressSink).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            var sink = pUnkSink as IToolProgressSink;
            if (sink == null)
            {
                throw new COMException("The sink does not implement IToolProgressSink", CONNECT_E_CANNOTCONNECT);
            }
            lock (sinks)
            {
                pdwCookie = nextCookie++;
                sinks[pdwCookie] = sink;
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
            {
                if (!sinks.Remove(dwCookie))
                {
                    throw new COMException("Unknown cookie", CONNECT_E_NOCONNECTION);
                }
            }
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// One action of a tool and its sub-tools, over the engine state
    /// </summary>
    internal sealed class ToolRun
    {
        private const int ERROR_CANCELLED = 1223;

        private readonly int rootID;
        private readonly ActionEnum action;
        private readonly string profile;
        private readonly JObject param;
        private readonly List<IToolProgressSink> sinks;
        private int index;
        private bool canceled;

        internal ToolRun(int rootID, ActionEnum action, string profile, JObject param, List<IToolProgressSink> sinks)
        {
            this.rootID = rootID;
            this.action = action;
            this.profile = profile;
            this.param = param;
            this.sinks = sinks;
        }

        internal JObject Execute()
        {
            lock (ToolEngineState.Sync)
            {
                DateTime started = DateTime.Now;
                JObject result = Run(rootID, param["selected_items"] as JObject, 0);
                result["elapsed_time"] = (int)(DateTime.Now - started).TotalMilliseconds;
                return result;
            }
        }

        private JObject Run(int toolID, JObject selection, int level)
        {
            int toolIndex = index++;
            string display = ToolEngineState.DisplayName(toolID);
            Notify(s => s.ActionBegin(toolIndex, level, toolID, (int)action, display));

            var found = ToolEngineState.GetFound(toolID);
            var undo = ToolEngineState.GetUndo(toolID);
            var result = new JObject
            {
                ["tool_id"] = toolID,
                ["tool_name"] = display.Replace(" ", ""),
                ["display_name"] = display,
                ["short_name"] = ToolEngineState.ShortName(toolID),
                ["description"] = display,
                ["verb"] = "Repair",
                ["action"] = (int)action,
                ["action_descr"] = action.ToString(),
                ["profile"] = profile,
                ["error_code"] = 0,
                ["time_stamp"] = DateTime.Now,
                ["repair_credit"] = ToolEngineState.RepairCredit,
            };

            JObject outcome = Apply(toolID, found);
            foreach (var property in found.Properties().Where(p => p.Name != "items"))
            {
                result[property.Name] = property.Value.DeepClone();
            }
            foreach (var property in outcome.Properties())
            {
                result[property.Name] = property.Value;
            }

            var items = ProcessItems(toolID, toolIndex, level, found, undo, selection);
            ToolEngineState.SaveFound(toolID, found);
            ToolEngineState.SaveUndo(toolID, undo);

            var tools = new JArray();
            foreach (var sub in SubTools(toolID, selection))
            {
                if (QueryCancel(toolIndex, level, toolID))
                {
                    break;
                }
                tools.Add(Run((int)sub["tool_id"], sub, level + 1));
            }

            result["items"] = items;
            if (param["volume"] != null)
            {
                result["volume"] = param["volume"];
            }
            if (tools.Count > 0)
            {
                result["tools"] = tools;
            }
            if (items.Count > 0 || tools.Count > 0 || IsChange(action) || result["items_found"] == null)
            {
                Total(result, items, tools);
            }

            int error = canceled ? ERROR_CANCELLED : 0;
            result["error_code"] = error;
            Notify(s => s.ActionProgress(toolIndex, level, toolID, (int)action, 100, 100, display, 0));
            Notify(s => s.ActionEnd(toolIndex, level, toolID, (int)action, display, error));
            return result;
        }

        /// <summary>
        /// The sub-tools to run: those the request selects, else (analysis, rollback) those the profile selects
        /// </summary>
        private IEnumerable<JObject> SubTools(int toolID, JObject selection)
        {
            if (selection?["tools"] is JArray)
            {
                return ((JArray)selection["tools"]).OfType<JObject>().Where(t => (bool?)t["selected"] != false && t["tool_id"] != null).ToList();
            }
            if (selection != null && IsChange(action) && action != ActionEnum.ACTION_ROLLBACK)
            {
                return new JObject[0];
            }
            return ToolEngineState.GetSubTools(toolID, profile).Where(t => (bool)t["selected"]);
        }

        #region Items

        /// <summary>
        /// Reports the items the engine holds, or changes those the request selects; calls the sinks for each
        /// </summary>
        private JArray ProcessItems(int toolID, int toolIndex, int level, JObject found, JArray undo, JObject selection)
        {
            var held = Child<JArray>(found, "items");
            var requested = (selection?["items"] as JArray)?.OfType<JObject>()
                .Where(i => (bool?)i["selected"] != false && (bool?)i["excluded"] != true).ToList() ?? new List<JObject>();

            List<JObject> candidates;
            Func<JObject, JObject> change = null;
            switch (action)
            {
                case ActionEnum.Repair:
                case ActionEnum.PerformTool:
                    candidates = requested;
                    change = item =>
                    {
                        var match = Find(held, item);
                        if (match == null)
                        {
                            return null;
                        }
                        match.Remove();
                        undo.Add(match);
                        return match;
                    };
                    break;
                case ActionEnum.DeleteStartups:
                case ActionEnum.ChangeStartups:
                    candidates = requested;
                    change = item =>
                    {
                        // DeleteStartups enables an item (delayed as it says), ChangeStartups disables it (not delayed then)
                        var match = Find(held, item);
                        if (match != null)
                        {
                            match["enabled"] = action == ActionEnum.DeleteStartups;
                            match["delayed"] = action == ActionEnum.DeleteStartups && ((bool?)item["delayed"] ?? false);
                        }
                        return match;
                    };
                    break;
                case ActionEnum.AddStartups:
                case ActionEnum.ACTION_ROLLBACK:
                    candidates = action == ActionEnum.AddStartups && requested.Count > 0 ? requested : undo.OfType<JObject>().ToList();
                    change = item =>
                    {
                        var match = undo.OfType<JObject>().FirstOrDefault(u => SameItem(u, item));
                        if (match == null)
                        {
                            // a startup item that was changed, not removed: it gets back the state it is sent with
                            match = action == ActionEnum.AddStartups ? Find(held, item) : null;
                            if (match != null)
                            {
                                match["enabled"] = item["enabled"]?.DeepClone();
                                match["delayed"] = item["delayed"]?.DeepClone();
                            }
                            return match;
                        }
                        undo.Remove(match);
                        held.Add(match);
                        return match;
                    };
                    break;
                case ActionEnum.Recover:
                    candidates = requested;
                    change = item =>
                    {
                        var match = Find(held, item);
                        if (match == null)
                        {
                            return null;
                        }
                        var recovered = (JObject)match.DeepClone();
                        recovered["dest"] = Path.Combine((string)param["dest_folder"] ?? "", (string)match["name"] ?? "");
                        return recovered;
                    };
                    break;
                default:
                    candidates = Filter(toolID, held.OfType<JObject>().ToList());
                    break;
            }

            var items = new JArray();
            int itemID = 0;
            foreach (var candidate in candidates)
            {
                if (QueryCancel(toolIndex, level, toolID))
                {
                    break;
                }
                var item = change == null ? candidate : change(candidate);
                if (item == null)
                {
                    continue;
                }
                item = (JObject)item.DeepClone();
                items.Add(item);
                string path = ItemPath(toolID, item);
                Notify(s => s.UpdatePath(toolIndex, level, toolID, path));
                Notify(s => s.ItemFound(toolIndex, level, toolID, (int)action, itemID, path, 0));
                itemID++;
                int percent = itemID * 100 / candidates.Count;
                Notify(s => s.ActionProgress(toolIndex, level, toolID, (int)action, percent, 100, path, 0));
            }
            return items;
        }

        private static bool IsChange(ActionEnum action)
        {
            switch (action)
            {
                case ActionEnum.Repair:
                case ActionEnum.PerformTool:
                case ActionEnum.DeleteStartups:
                case ActionEnum.ChangeStartups:
                case ActionEnum.AddStartups:
                case ActionEnum.ACTION_ROLLBACK:
                case ActionEnum.Recover:
                    return true;
                default:
                    return false;
            }
        }

        private bool IsRemoval()
        {
            return action == ActionEnum.Repair || action == ActionEnum.PerformTool;
        }

        private List<JObject> Filter(int toolID, List<JObject> items)
        {
            // Search and Recover looks in the volume or folder it is asked about
            string volume = (string)param["volume"];
            if (toolID == (int)ToolEnum.SearchRecover && !string.IsNullOrEmpty(volume))
            {
                return items.Where(i => ((string)i["path"] ?? "").StartsWith(volume, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            return items;
        }

        private static JObject Find(JArray held, JObject item)
        {
            return held.OfType<JObject>().FirstOrDefault(h => SameItem(h, item));
        }

        private static bool SameItem(JObject a, JObject b)
        {
            return JToken.DeepEquals(Strip(a), Strip(b));
        }

        private static JObject Strip(JObject item)
        {
            var copy = (JObject)item.DeepClone();
            copy.Remove("selected");
            copy.Remove("excluded");
            // a startup item's state, not what it is
            copy.Remove("enabled");
            copy.Remove("delayed");
            return copy;
        }

        private static string ItemPath(int toolID, JObject item)
        {
            if (toolID == (int)ToolEnum.SearchRecover)
            {
                return item.ToString(Formatting.None);
            }
            foreach (var key in new[] { "file", "folder", "path", "key", "url", "host", "file_name", "name", "display_name", "drive" })
            {
                if (item[key] is JValue && item[key].Type == JTokenType.String)
                {
                    return (string)item[key];
                }
            }
            return item.ToString(Formatting.None);
        }

        private static long Size(JToken item)
        {
            return (long?)item["size"] ?? (long?)item["space_occupied"] ?? 0;
        }

        private void Total(JObject result, JArray items, JArray tools)
        {
            long count = items.Sum(i => (long?)i["items_found"] ?? 1) + tools.Sum(t => (long?)t["items_found"] ?? 0);
            long size = items.Sum(Size) + tools.Sum(t => (long?)t["space_occupied"] ?? 0);
            result["items_found"] = count;
            result["space_occupied"] = size;
            if (IsRemoval())
            {
                result["items_deleted"] = count;
                result["space_freed"] = size;
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// The state changes an action makes besides its items; returns the result keys that belong to this run only
        /// </summary>
        private JObject Apply(int toolID, JObject found)
        {
            var outcome = new JObject();
            switch (action)
            {
                case ActionEnum.Fix:
                    foreach (var property in param.Properties())
                    {
                        if (property.Name.StartsWith("disable_") && property.Value.Type == JTokenType.Boolean)
                        {
                            found[property.Name.Substring("disable_".Length) + "_enabled"] = !(bool)property.Value;
                        }
                        else if (property.Name == "smart_screen")
                        {
                            found["smartscreen_status"] = property.Value.DeepClone();
                        }
                    }
                    break;
                case ActionEnum.Enable:
                case ActionEnum.Disable:
                    SetEnabled(toolID, found, action == ActionEnum.Enable);
                    break;
                case ActionEnum.Action_EnableIncinerator:
                case ActionEnum.Action_DisableIncinerator:
                    found["enabled"] = action == ActionEnum.Action_EnableIncinerator;
                    break;
                case ActionEnum.START:
                    Scrub(found, outcome);
                    break;
                case ActionEnum.Repair:
                    if (toolID == (int)ToolEnum.NetBooster)
                    {
                        TuneNetwork(found);
                    }
                    break;
            }

            if (toolID == (int)ToolEnum.DiskDefrag && param["drives"] is JArray)
            {
                outcome["drives"] = Defrag(found, (JArray)param["drives"]);
            }

            // counters the result models need: what the engine holds, else nothing found
            if (toolID == (int)ToolEnum.MemoryDefrag)
            {
                foreach (var key in new[] { "total_memory", "avail_memory", "memory_load" })
                {
                    if (found[key] == null)
                    {
                        outcome[key] = 0;
                    }
                }
            }
            return outcome;
        }

        private void SetEnabled(int toolID, JObject found, bool enabled)
        {
            if (toolID == (int)ToolEnum.SecurityInfo)
            {
                // the Windows firewall: SecurityProductState On = 0, Off = 1
                var firewalls = Child<JArray>(found, "firewall");
                var windows = firewalls.OfType<JObject>().FirstOrDefault(f => (bool?)f["is_windows_fw"] == true);
                if (windows == null)
                {
                    windows = new JObject { ["display_name"] = "Windows Firewall", ["is_windows_fw"] = true, ["use_domain_policy"] = false };
                    firewalls.Add(windows);
                }
                windows["state"] = enabled ? 0 : 1;
                windows["enabled"] = enabled;
            }
            else
            {
                found["enabled"] = enabled;
            }
        }

        private void Scrub(JObject found, JObject outcome)
        {
            string letter = (string)param["drive"] ?? "";
            Func<JToken, string, JObject> lookup = (drives, key) => (drives as JArray)?.OfType<JObject>()
                .FirstOrDefault(d => letter.Length > 0 && ((string)d[key] ?? "").StartsWith(letter, StringComparison.OrdinalIgnoreCase));
            // a USB drive of this tool, else a logical drive of Storage Information (the wipe wizard lists those); never the system drive
            var storage = ToolEngineState.GetFound((int)ToolEnum.StorageInfo);
            var drive = lookup(found["usbdrives"], "usbdrive") ?? lookup(storage["logical_drives"], "drive");
            bool ready = drive != null && (bool?)drive["usbdrive_ready"] != false && (bool?)drive["system_drive"] != true;
            bool wipe = (bool?)param["wipe_drive"] == true;
            bool boot = (bool?)param["boot_drive"] == true;
            if (wipe)
            {
                outcome["drive_wiped_success"] = ready;
            }
            if (boot)
            {
                outcome["boot_drive_success"] = ready;
            }
            if (ready)
            {
                drive[wipe ? "wiped" : "bootable"] = true;
                if (wipe)
                {
                    drive["wipe_method"] = param["wipe_method"]?.DeepClone();
                    drive["wipe_passes"] = param["wipe_passes"]?.DeepClone();
                }
            }
            ToolEngineState.SaveFound((int)ToolEnum.StorageInfo, storage);
        }

        private void TuneNetwork(JObject found)
        {
            var tcp = Child<JObject>(found, "tcp_parameters");
            var requested = param["tcp_properties"] as JObject;
            if (requested == null)
            {
                // the restore profiles put back the settings from before the first change, or the Windows defaults
                requested = tcp[profile == "original_tcp" ? "original" : profile == "default_tcp" ? "default" : "recommended"] as JObject;
            }
            if (requested == null)
            {
                return;
            }
            var current = Child<JObject>(tcp, "current");
            if (tcp["original"] == null)
            {
                tcp["original"] = current.DeepClone();
            }
            current.Merge(requested);
        }

        /// <summary>
        /// The drives asked about, with what the engine holds for each; optimizing moves the fragmented files together.
        /// The data bitmap (256 cells: 0 free, 1 used, 2 fragmented) follows the drive's counters.
        /// </summary>
        private JArray Defrag(JObject found, JArray requested)
        {
            var held = Child<JArray>(found, "drives");
            var drives = new JArray();
            foreach (string name in requested.Select(d => (string)d))
            {
                var drive = held.OfType<JObject>().FirstOrDefault(d => SameDrive((string)d["drive"], name));
                if (drive == null)
                {
                    drive = new JObject { ["drive"] = name };
                    held.Add(drive);
                }

                char[] bitmap = Bitmap(drive);
                if (action == ActionEnum.OPTIMIZATION)
                {
                    drive["defragmented_files"] = ((long?)drive["defragmented_files"] ?? 0) + ((long?)drive["fragmented_files"] ?? 0);
                    drive["defragmented_folders"] = ((long?)drive["defragmented_folders"] ?? 0) + ((long?)drive["fragmented_folders"] ?? 0);
                    drive["total_defragmented_files_size"] = ((long?)drive["total_defragmented_files_size"] ?? 0) + ((long?)drive["fragmented_files_size"] ?? 0);
                    drive["fragmented_files"] = 0;
                    drive["fragmented_folders"] = 0;
                    drive["fragmented_files_size"] = 0;
                    drive["file_fragmentation"] = 0;
                    for (int i = 0; i < bitmap.Length; i++)
                    {
                        if (bitmap[i] == (char)2)
                        {
                            bitmap[i] = (char)1;
                            var update = new JObject { ["type"] = 2, ["index"] = i, ["value"] = 1 };
                            Notify(s => s.CustomData(0, 0, rootID, (int)action, CustomDataType.cdtJSON, update.ToString(Formatting.None)));
                        }
                    }
                }
                var complete = new JObject { ["type"] = 3, ["bitmap"] = new string(bitmap) };
                Notify(s => s.CustomData(0, 0, rootID, (int)action, CustomDataType.cdtJSON, complete.ToString(Formatting.None)));
                drives.Add(drive.DeepClone());
            }
            return drives;
        }

        private static bool SameDrive(string a, string b)
        {
            return string.Equals((a ?? "").TrimEnd('\\', ':'), (b ?? "").TrimEnd('\\', ':'), StringComparison.OrdinalIgnoreCase);
        }

        private static char[] Bitmap(JObject drive)
        {
            var bitmap = new char[256];
            long capacity = (long?)drive["capacity"] ?? 0;
            long free = (long?)drive["free_space"] ?? capacity;
            int used = capacity > 0 ? (int)((capacity - free) * 256 / capacity) : 0;
            int fragmented = (int)(used * ((double?)drive["file_fragmentation"] ?? 0) / 100);
            for (int i = 0; i < bitmap.Length; i++)
            {
                bool isFragmented = i < used && i * fragmented / used != (i + 1) * fragmented / used;
                bitmap[i] = (char)(i < used ? (isFragmented ? 2 : 1) : 0);
            }
            return bitmap;
        }

        #endregion

        /// <summary>
        /// The object or array held under the key, attached first when there is none. (Setting a key to the token it
        /// already holds would store a copy and leave the token in hand detached.)
        /// </summary>
        internal static T Child<T>(JObject parent, string key) where T : JContainer, new()
        {
            var child = parent[key] as T;
            if (child == null)
            {
                child = new T();
                parent[key] = child;
            }
            return child;
        }

        /// <summary>
        /// Calls each sink; as through COM, a sink's failure goes no further than its own call
        /// </summary>
        private void Notify(Action<IToolProgressSink> call)
        {
            foreach (var sink in sinks)
            {
                Ask(() => { call(sink); return true; });
            }
        }

        private static bool Ask(Func<bool> call)
        {
            try
            {
                return call();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the sinks whether the running tool, or the tool the action was started on, is being canceled
        /// </summary>
        private bool QueryCancel(int toolIndex, int level, int toolID)
        {
            if (!canceled)
            {
                foreach (var sink in sinks)
                {
                    if (Ask(() => sink.QueryCancel(toolIndex, level, toolID) || (toolID != rootID && sink.QueryCancel(0, 0, rootID))))
                    {
                        canceled = true;
                        Ask(() => { sink.ResetCancel(0, 0, rootID); return true; });
                    }
                }
            }
            return canceled;
        }
    }
}
