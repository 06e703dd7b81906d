using System;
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
        public void AJunkPatternCheckedInTheWizardStaysCheckedWhenTheToolReopens()
        {
            // the options page adds it (unchecked), the wizard's check box selects it
            JunkCleanerTool.AddOrUpdatePattern(new JunkFilePattern { Mask = "*.log", Description = "Log files" });
            int id = JunkCleanerTool.SearchPatterns.Single(p => p.Mask == "*.log").Id;
            new JunkCleanerTool("wizard").Tools.Single(t => (int)t.ToolID == id).IsSelected = true;

            Assert.True(new JunkCleanerTool("wizard").Tools.Single(t => (int)t.ToolID == id).IsSelected);
            JunkCleanerTool.SetDefaultPatterns();
        }

        [Fact]
        public void StartupItemIsDelayedSwitchedOffAndOnAsItsButtonsSay()
        {
            Holds(94, new { items = new[] { new { display_name = "Backup", service_name = "BackupSvc", start_type = 2, status = 1, file_exists = true, enabled = true, category = (int)TUDCategory.UserChoiceUnknown } } });
            var tool = new StartupOptimizerTool(ToolEnum.StartupOptimizer.ToString());
            Func<Action<StartupItemBase>, bool?> switchTo = button =>
            {
                // as the view: the radio button selects the item, the view model sends its state (PerformToolRepairAction)
                var result = (StartupOptimizerToolResult)tool.Analyze(false);
                StartupItemBase item = result.AllItems.Items.Single();
                item.OnItemSelection = (selected, isSelected) => { };
                button(item);
                tool.EnableStartupItems(result, item.Enabled, true);
                return ((StartupOptimizerToolResult)tool.Analyze(false)).AllItems.Items.Single().Enabled;
            };

            Assert.Null(switchTo(i => i.DELAYRadioButton = true));
            Assert.False(switchTo(i => i.OFFRadioButton = true));
            Assert.True(switchTo(i => i.ONRadioButton = true));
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
            // the radio group unchecks the button left after checking the one clicked: KEEP ON -> OFF, then OFF -> KEEP ON
            sync.OFFRadioButton = true;
            sync.KeepONRadioButton = false;
            var off = (StartupOptimizerToolResult)tool.Analyze(false);
            sync.KeepONRadioButton = true;
            sync.OFFRadioButton = false;
            var keptAgain = (StartupOptimizerToolResult)tool.Analyze(false);
            UserDBController.Instance.DeleteValue(ControllerTables.StartupOptimizerKeepOnTable, "Sync");

            Assert.Equal(new[] { "Helper" }, again.UserChoiceUnknown.Items.Select(i => i.DisplayName));
            Assert.DoesNotContain(again.Categories, c => c.Category == TUDCategory.SafeToRemove);
            Assert.Contains("Sync", off.UserChoiceUnknown.Items.Select(i => i.DisplayName));
            Assert.Equal(new[] { "Helper" }, keptAgain.UserChoiceUnknown.Items.Select(i => i.DisplayName));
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
        public void DriveScrubberSendsTheWipeRequest()
        {
            Holds(220, new { usb_available = true, usbdrives = new[] { new { usbdrive = @"E:\ ", usbdrive_ready = true } } });

            DriveScrubberToolResult result = new DriveScrubberTool().PerformDriveScrubberRepair(@"E:\", true, false, TWipeMethods.twmCustomPattern, "0F", 3);

            Assert.True(result.DriveWipedSuccess);
            JToken drive = JObject.Parse(result.ToString())["usbdrives"][0];
            Assert.Equal((int)TWipeMethods.twmCustomPattern, (int)drive["wipe_method"]);
            Assert.Equal(3, (int)drive["wipe_passes"]);
            Assert.Null(new DriveScrubberTool().PerformDriveScrubberRepair(@"E:\", true, true));

            // the wipe wizard lists the logical drives of Storage Information: those are wiped too, never the system drive
            Holds(180, new { logical_drives = new[] { new { drive = @"C:\", system_drive = true }, new { drive = @"D:\", system_drive = false } } });
            Assert.True(new DriveScrubberTool().PerformDriveScrubberRepair(@"D:\", true, false).DriveWipedSuccess);
            Assert.False(new DriveScrubberTool().PerformDriveScrubberRepair(@"C:\", true, false).DriveWipedSuccess);
        }

        [Fact]
        public void NetBoosterAppliesTheTcpSettingsItIsGiven()
        {
            Holds(400, new { });

            NetBoosterToolResult result = new NetBoosterTool().PerformNetTunerTCPAction(Tcp(2000, 0), false);

            Assert.Equal(2000, result.CurrentTCP.InitialRTO);
            Assert.Equal(0, result.CurrentTCP.NaglesAlgorithmState);
        }
    }
}
