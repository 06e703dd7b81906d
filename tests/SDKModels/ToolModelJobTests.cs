using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SystemMechanic.Tests.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.SDKModels
{
    /// <summary>
    /// The tool models as the program calls them, over the tool engine stand-in (its state is process-wide, and the
    /// models store results in the user store: one collection with the SMCommon tests, the user store in a temp folder).
    /// </summary>
    [Collection("SMCommon")]
    public class ToolModelJobTests
    {
        public ToolModelJobTests()
        {
            CommonTestFolder.NewEngineFolder();
        }

        private static void Holds(int toolID, object found)
        {
            ToolManagerClass.SetFoundData(toolID, JsonConvert.SerializeObject(found));
        }

        private static void Forget(params int[] toolIDs)
        {
            foreach (int toolID in toolIDs)
            {
                ToolManagerClass.SetFoundData(toolID, null);
            }
        }

        private static Dictionary<string, int> Tcp(int initialRto, int nagle)
        {
            var names = new[] { "MTU_Value", "ADD_ON_CONGESTION_PRV", "CHIMMEY_OFFLOAD_STATE", "Non_Sack_RTT_Resiliency", "RCV_SEGMENT_COAL_STATE", "NET_DMA_STATE",
                "InitialRTO", "RCV_WIN_AUTO_TUN", "RCV_SIDE_SCALING_STATE", "MaxSYNRetransmissions", "NaglesAlgorithmState", "ECN_CAPABILITY", "DIRECT_DCA", "RFC_1323_TIMESTAMPS" };
            var values = names.ToDictionary(n => "TCP_" + n, n => 1);
            values["TCP_InitialRTO"] = initialRto;
            values["TCP_NaglesAlgorithmState"] = nagle;
            return values;
        }

        private static object Files(params string[] names)
        {
            return new { items = names.Select((n, i) => new { file = n, size = 100 * (i + 1) }) };
        }

        private static IEnumerable<string> Names(ToolResultModelBase result, int subToolID)
        {
            return result.Tools[(ToolEnum)subToolID].Items.Select(i => i.DisplayName);
        }

        [Fact]
        public void JunkCleanerAnalysisListsTheFilesAndRepairRemovesOnlyTheSelected()
        {
            Holds(1, Files(@"C:\Temp\a.tmp", @"C:\Temp\b.tmp"));
            var tool = new JunkCleanerTool("wizard");

            var found = (JunkCleanerToolResult)tool.Analyze();
            ToolResultModelBase tmp = found.Tools[(ToolEnum)1];
            Assert.Equal(new[] { @"C:\Temp\a.tmp", @"C:\Temp\b.tmp" }, Names(found, 1));
            Assert.Equal(300, tmp.SizeSelected);

            tmp.Items[0].IsSelected = false;
            var repaired = (JunkCleanerToolResult)tool.Repair(found);

            Assert.Equal(200, repaired.Tools[(ToolEnum)1].SpaceFreed);
            Assert.Equal(new[] { @"C:\Temp\a.tmp" }, Names((ToolResultModelBase)tool.Analyze(), 1));
        }

        [Fact]
        public void SafetyNetRollsBackAStoredRepair()
        {
            Holds(2, Files(@"C:\Temp\old.bak"));
            var tool = new JunkCleanerTool("wizard");
            var repaired = (ToolResultModelBase)tool.Repair((ToolResultModelBase)tool.Analyze());
            Assert.Empty(Names((ToolResultModelBase)tool.Analyze(), 2));

            // as SafetyNetViewModel.PerformUndoRepair: the stored raw result, a one-argument tool model
            var safetyNetTool = new ToolModelBase(ToolEnum.JunkCleaner);
            var undone = safetyNetTool.Rollback(SDKModel.ConvertToToolResult(safetyNetTool.ToolID, repaired.ToString()));

            Assert.NotNull(undone);
            Assert.Equal(new[] { @"C:\Temp\old.bak" }, Names((ToolResultModelBase)tool.Analyze(), 2));
        }

        [Fact]
        public void HomePageAnalysisIsStoredReadBackAndRecordedInHistory()
        {
            Forget(34, 35);
            Holds(33, new { items = new[] { new { url = "http://ads.example/track", size = 20 }, new { url = "http://cdn.example/pixel", size = 30 } } });
            Holds(140, new { total_memory = 8L << 30, avail_memory = 2L << 30, memory_load = 75 });
            var home = new HomePageTool("deep");

            var analysed = (HomePageToolResult)home.Analyze(true);
            var read = (HomePageToolResult)home.ReadToolResult(ActionEnum.Analyze, "deep");

            Assert.Equal(home.Tools.Count, read.Tools.Count);
            Assert.Equal(2, read.Tools[ToolEnum.InternetCleaner].ItemsFound);
            Assert.Equal(analysed.Tools[ToolEnum.InternetCleaner].SpaceOccupied, read.Tools[ToolEnum.InternetCleaner].SpaceOccupied);
            UserDBController.Instance.PrepareHistory();
            Assert.Contains(UserDBController.Instance.HistoryTable.Data, h => h.ToolID == "30" && h.ItemsCount == "2");
        }

        [Fact]
        public void ProgressCallbacksReachTheModelAndItsEvents()
        {
            Holds(34, new { items = new[] { new { url = "http://a.example/" }, new { url = "http://b.example/" } } });
            var tool = new InternetCleanerTool("recommended");
            var paths = new List<string>();
            var pending = new List<bool>();
            int lastProgress = 0;
            tool.OnItemFound += (s, e) => { if (e.ToolID == 34) paths.Add(e.Path); };
            tool.OnActionProgress += (s, e) => { if (e.ToolID == 34) lastProgress = e.Completed; };
            PendingActionHandler onPending = (id, action, isPending) => pending.Add(isPending);
            GlobalSDKEvents.PendingActionEvent += onPending;
            try
            {
                tool.Analyze();
            }
            finally
            {
                GlobalSDKEvents.PendingActionEvent -= onPending;
            }

            Assert.Equal(new[] { "http://a.example/", "http://b.example/" }, paths);
            Assert.Equal(100, lastProgress);
            Assert.Equal(100, tool.Tools[(ToolEnum)34].CurrentProgress);
            Assert.False(tool.Tools[(ToolEnum)34].IsToolRunning);
            Assert.Equal(new[] { true, false }, pending);
        }

        [Fact]
        public void CancelActionStopsTheRunningAnalysis()
        {
            Forget(2);
            Holds(1, Files(@"C:\Temp\1.tmp", @"C:\Temp\2.tmp", @"C:\Temp\3.tmp"));
            var tool = new JunkCleanerTool("wizard");
            tool.OnItemFound += (s, e) => tool.CancelAction();

            var result = (JunkCleanerToolResult)tool.Analyze();

            Assert.Equal(new[] { @"C:\Temp\1.tmp" }, Names(result, 1));
            Assert.Null(result.Tools[(ToolEnum)3]);
            Assert.NotEqual(ErrorEnum.ERROR_CODE_OK, result.ErrorCode);
            Assert.False(tool.IsToolRunning);
        }

        [Fact]
        public void ExclusionsAndJunkPatternsAreSavedToTheToolConfigurationAndReadBack()
        {
            Holds(35, new { items = new[] { new { url = "http://keep.example/" }, new { url = "http://drop.example/" } } });
            var internet = new InternetCleanerTool("recommended");
            var found = (ToolResultModelBase)internet.Analyze();
            InternetCleanerTool.AddExcludedItem(found.Tools[(ToolEnum)35].Items.First(i => i.DisplayName == "http://keep.example/"));

            var config = JObject.Parse(new ToolManagerClass().GetToolConfig((int)ToolEnum.InternetCleaner));
            Assert.Contains("http://keep.example/", config["user_data"]["excluded_items"].Values<string>());
            Assert.Equal(new[] { "http://drop.example/" }, Names((ToolResultModelBase)internet.Analyze(), 35));
            InternetCleanerTool.RemoveExcludedItem("http://keep.example/");

            // as the options page: add a pattern, then read the patterns again from the tool configuration
            JunkCleanerTool.AddOrUpdatePattern(new JunkFilePattern { Mask = "*.log", Description = "Log files" });
            JunkCleanerTool.SearchPatterns.Clear();
            JunkFilePattern pattern = JunkCleanerTool.SearchPatterns.Single(p => p.Mask == "*.log");
            Assert.Equal("Log files", pattern.Description);
            Assert.Contains(new JunkCleanerTool("wizard").Tools, t => (int)t.ToolID == pattern.Id);
            JunkCleanerTool.SetDefaultPatterns();
            Assert.DoesNotContain(JunkCleanerTool.SearchPatterns, p => p.Mask == "*.log");
        }

        [Fact]
        public void StartupOptimizerSortsItsCategoriesAndHonoursTheKeepOnList()
        {
            Holds(91, new
            {
                items = new object[]
                {
                    new { display_name = "Updater", file_exists = true, enabled = true, category = (int)TUDCategory.UnnecessaryDangerous, social_rank = 10 },
                    new { display_name = "Sync", file_exists = true, enabled = true, category = (int)TUDCategory.UserChoiceUnknown, social_rank = 60 },
                    new { display_name = "Helper", file_exists = true, enabled = true, category = (int)TUDCategory.UserChoiceUnknown, social_rank = 95 },
                    new { display_name = "Gone", file_exists = false, enabled = true, category = (int)TUDCategory.UserChoiceUnknown },
                },
            });
            var tool = new StartupOptimizerTool();

            var result = (StartupOptimizerToolResult)tool.Analyze(false);
            Assert.Equal(new[] { "Updater" }, result.UnnecessaryDangerous.Items.Select(i => i.DisplayName));
            var sorted = result.SortBy(result.AllItems.Items, StartupOptimizerToolResult.SortOrder.Community_Choice, SortDirection.Ascending);
            Assert.Equal(new[] { "Helper", "Sync", "Updater" }, sorted.Select(i => i.DisplayName));

            // the view keeps "Sync" on: it leaves the user-choice category
            StartupItemBase sync = result.UserChoiceUnknown.Items.Single(i => i.DisplayName == "Sync");
            sync.OnItemSelection = (item, selected) => { };
            sync.KeepONRadioButton = true;
            tool.CategoryId = 3;
            var again = (StartupOptimizerToolResult)tool.Analyze(false);
            UserDBController.Instance.DeleteValue(ControllerTables.StartupOptimizerKeepOnTable, "Sync");

            Assert.Equal(new[] { "Helper" }, again.UserChoiceUnknown.Items.Select(i => i.DisplayName));
            Assert.DoesNotContain(again.Categories, c => c.Category == TUDCategory.SafeToRemove);
        }

        [Fact]
        public void SoftwareInventorySortsBySizeAsNumbers()
        {
            Holds(170, new
            {
                items = new[]
                {
                    new { display_name = "Editor", publisher = "B", estimated_size = 10000L },
                    new { display_name = "Viewer", publisher = "A", estimated_size = 900L },
                    new { display_name = "Player", publisher = "C", estimated_size = 2000L },
                },
            });
            var result = (SoftwareInventoryToolResult)new SoftwareInventoryTool().Analyze();

            var bySize = result.SortBy(result.InventoryItems, SoftwareInventoryToolResult.SortOrder.Size, SortDirection.Ascending);

            Assert.Equal(new[] { "Viewer", "Player", "Editor" }, bySize.Select(i => i.DisplayName));
        }

        [Fact]
        public void DefragReportsDrivePercentagesAndStorageInfoTheDriveSpace()
        {
            Holds(190, new
            {
                drives = new[]
                {
                    new { drive = "C:", capacity = 1000L, free_space = 600L, fragmented_files = 40L, file_fragmentation = 25.0 },
                    new { drive = "D:", capacity = 1000L, free_space = 100L, fragmented_files = 3L, file_fragmentation = 7.0 },
                },
            });
            Holds(180, new
            {
                physical_drives = new[] { new { total_space = 2000L, model = "Disk", serial = "1", media_type = "SSD", type = "SATA", removable = false } },
                logical_drives = new[]
                {
                    new { drive = @"C:\", volume_name = "System", total_space = 1000L, free_space = 600L, sector_size = 512, system_drive = true, is_ssd = true, removable = false, @fixed = true },
                    new { drive = @"D:\", volume_name = "Data", total_space = 1000L, free_space = 100L, sector_size = 512, system_drive = false, is_ssd = true, removable = false, @fixed = true },
                },
            });
            var defrag = new DiskDefragTool("ToolModel-DiskDefrag");
            string bitmap = null;
            defrag.OnDataBitmapComplete += e => bitmap = new string(e.Bitmap);

            DiskDefragToolResult result = defrag.PerformDefragAction(ActionEnum.Analyze, new List<string> { "C:", "D:" });
            var storage = (StorageInfoToolResult)new StorageInfoTool("ToolModel-StorageInfo").Analyze();

            Assert.Equal(new[] { 20, 5 }, result.Items.Cast<DiskDefragItem>().Select(d => d.FileFragmentationPercent));
            Assert.Equal(256, bitmap.Length);
            Assert.Equal(35, storage.LDrives.PctFreeSpace);
            Assert.Equal(2000L, storage.PDrives.TotalSpace);
        }

        [Fact]
        public void PrivacyShieldSendsTheSettingItsViewChanges()
        {
            Holds(290, new { telemetry_enabled = true, smartscreen_status = "Prompt" });
            var tool = new PrivacyShieldTool();
            Assert.True(((PrivacyShieldToolResult)tool.Analyze(false)).telemetry_enabled);

            // PrivacyShieldViewModel: TelemetryIdx = 1 turns telemetry off
            PrivacyShieldToolResult fixedResult = tool.PerformPrivacyShieldAction(ActionEnum.Fix, null, null, true, null, false);

            Assert.False(fixedResult.telemetry_enabled);
            Assert.Equal((int)SmartScreenEnum.Prompt, fixedResult.smartscreen_status);
        }

        [Fact]
        public void DriveScrubberSendsTheWipeRequest()
        {
            Holds(220, new { usb_available = true, usbdrives = new[] { new { usbdrive = @"E:\ ", usbdrive_ready = true } } });

            DriveScrubberToolResult result = new DriveScrubberTool().PerformDriveScrubberRepair(@"E:\", true, false, TWipeMethods.twmCustomPattern, "0F", 3);

            Assert.True(result.DriveWipedSuccess);
            JToken drive = JObject.Parse(result.ToString())["usbdrives"][0];
            Assert.Equal((int)TWipeMethods.twmCustomPattern, (int)drive["wipe_method"]);
            Assert.Equal(3, (int)drive["wipe_passes"]);
            Assert.Null(new DriveScrubberTool().PerformDriveScrubberRepair(@"E:\", true, true));
        }

        [Fact]
        public void NetBoosterAppliesTheTcpSettingsItIsGiven()
        {
            Holds(400, new { });

            NetBoosterToolResult result = new NetBoosterTool().PerformNetTunerTCPAction(Tcp(2000, 0), false);

            Assert.Equal(2000, result.CurrentTCP.InitialRTO);
            Assert.Equal(0, result.CurrentTCP.NaglesAlgorithmState);
        }

        [Fact]
        public void SearchAndRecoverFindsTheVolumesDeletedFilesAndRecoversTheSelected()
        {
            Holds(210, new
            {
                items = new[]
                {
                    new { cond = 2, name = "a.doc", path = @"D:\docs\a.doc", size = 10, del = "2024-01-02T00:00:00", err = 0 },
                    new { cond = 0, name = "b.doc", path = @"E:\b.doc", size = 20, del = "2024-01-03T00:00:00", err = 0 },
                },
            });
            var tool = new SearchRecoverTool();

            SearchRecoverToolResult found = tool.Analyze(@"D:\", true, false);
            Assert.Equal(1, tool.ItemsFound);
            Assert.Equal("a.doc", tool.FileFound);
            var item = (SearchRecoverItem)found.Items.Single();
            Assert.Equal(SRFileCondition.Good, item.Condition);

            SearchRecoverToolResult recovered = tool.Recover(found, @"F:\Recovered");

            Assert.Equal(@"D:\docs\a.doc", ((SearchRecoverItem)recovered.Items.Single()).Path);
            Assert.EndsWith("a.doc", (string)JObject.Parse(recovered.ToString())["items"][0]["dest"]);
        }
    }
}
