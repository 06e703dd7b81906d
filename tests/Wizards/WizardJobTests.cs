using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using SM.DriveScrubber.ViewModels;
using SM.Reports.ViewModels;
using SM.SearchNRecovery.ViewModels;
using SM.Tools;
using SM.Tools.Wizards.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.Wizards
{
    /// <summary>
    /// The 012 tool wizards through their view models' non-WPF paths (or the models they call), over the tool engine
    /// stand-in. The engine state and the user store are process-wide: the SMCommon collection.
    /// </summary>
    [Collection("SMCommon")]
    public class WizardJobTests
    {
        public WizardJobTests()
        {
            CommonTestFolder.NewEngineFolder();
        }

        private static void Holds(int toolID, object found)
        {
            ToolManagerClass.SetFoundData(toolID, JsonConvert.SerializeObject(found));
        }

        private static void WaitFor(Func<bool> condition)
        {
            DateTime limit = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < limit)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        private static Dictionary<string, int> Tcp(int initialRto)
        {
            var names = new[] { "MTU_Value", "ADD_ON_CONGESTION_PRV", "CHIMMEY_OFFLOAD_STATE", "Non_Sack_RTT_Resiliency", "RCV_SEGMENT_COAL_STATE", "NET_DMA_STATE",
                "InitialRTO", "RCV_WIN_AUTO_TUN", "RCV_SIDE_SCALING_STATE", "MaxSYNRetransmissions", "NaglesAlgorithmState", "ECN_CAPABILITY", "DIRECT_DCA", "RFC_1323_TIMESTAMPS" };
            var values = names.ToDictionary(n => "TCP_" + n, n => 1);
            values["TCP_InitialRTO"] = initialRto;
            return values;
        }

        [Fact]
        public void ToolboxOpensThePCCleanupWizardWhichAnalyzesAndRepairsTheSelected()
        {
            Holds(1, new { items = new[] { new { file = @"C:\Temp\w1.tmp", size = 100 }, new { file = @"C:\Temp\w2.tmp", size = 200 } } });
            var events = new EventAggregator();
            var repaired = new List<int>();
            events.GetEvent<HomePageToolRepairedEvent>().Subscribe(id => repaired.Add(id));
            var wizard = new WizardParentViewModel(events, null);
            wizard.Initialize();
            var toolbox = new ToolsViewModel(events, new AdvancedUninstallerViewModel(events, null));

            // Toolbox > Clean: the PC Cleanup section button (CommandParameter="110") opens the wizard for its tool
            toolbox.ToolWizardCommand.Execute("110");
            Assert.Equal(ToolEnum.PCCleanup, wizard.ToolId);
            wizard.StartOverCommand.Execute(null);
            Assert.True(wizard.IsAnalyzeState);

            wizard.AnalyzeCommand.Execute(null);
            WaitFor(() => wizard.IsResultState && wizard.ToolResultModel != null);
            ToolResultModelBase tmp = wizard.ToolResultModel.Tools[ToolEnum.JunkCleaner].Tools[(ToolEnum)1];
            Assert.Equal(new[] { @"C:\Temp\w1.tmp", @"C:\Temp\w2.tmp" }, tmp.Items.Select(i => i.DisplayName));
            Assert.StartsWith("2 problems found", wizard.ResultsOutputText);

            tmp.Items[0].IsSelected = false;
            wizard.CleanSelectedCommand.Execute(null);
            WaitFor(() => wizard.IsCleanCompleted);

            Assert.Equal(new[] { (int)ToolEnum.PCCleanup }, repaired);
            Assert.Equal(1, wizard.ToolResultModel.ItemsRemoved);
            var again = (ToolResultModelBase)new JunkCleanerTool("wizard").Analyze();
            Assert.Equal(new[] { @"C:\Temp\w1.tmp" }, again.Tools[(ToolEnum)1].Items.Select(i => i.DisplayName));
        }

        [Fact]
        public void RegistryCleanupRepairsWhatItFindsAndSafetyNetUndoPutsItBack()
        {
            Settings.UserData.SaveUndoRegisrtyTool = true;
            Holds(61, new { items = new[] { new { display_name = @"HKLM\...\App Paths\gone.exe", key = @"Software\App Paths\gone.exe", root = 0x80000002L, problem = "Missing file", problem_type = 0 } } });
            var events = new EventAggregator();
            var wizard = new WizardParentViewModel(events, null);
            wizard.Initialize();
            var toolbox = new ToolsViewModel(events, new AdvancedUninstallerViewModel(events, null));
            Func<ToolResultModelBase> found = () => ((ToolResultModelBase)new RegistryCleanerTool("Default").Analyze()).Tools[(ToolEnum)61];

            toolbox.ToolWizardCommand.Execute("60");
            wizard.StartOverCommand.Execute(null);
            wizard.AnalyzeCommand.Execute(null);
            WaitFor(() => wizard.IsResultState && wizard.ToolResultModel != null);
            Assert.Equal(ToolEnum.RegistryCleaner, wizard.ToolId);
            Assert.Equal(@"HKLM\...\App Paths\gone.exe", Assert.Single(wizard.ToolResultModel.Tools[(ToolEnum)61].Items).DisplayName);
            wizard.CleanSelectedCommand.Execute(null);
            WaitFor(() => wizard.IsCleanCompleted);
            Assert.Equal(1, wizard.ToolResultModel.ItemsRemoved);
            Assert.Null(found());

            var safetyNet = new SafetyNetViewModel(events);
            events.GetEvent<SafetyNetSelectedEvent>().Publish(0);
            safetyNet.SelectedResultModel = safetyNet.SafetyNetItems.Last(i => i.ToolID == (int)ToolEnum.RegistryCleaner);
            safetyNet.PerformUndoRepair();

            Assert.Single(found().Items);
        }

        [Fact]
        public void StartupOptimizerRestoreOriginalSettingsPutsTheSnapshotBack()
        {
            Func<bool, bool, object> items = (backup, chat) => new
            {
                items = new object[]
                {
                    new { display_name = "Backup", file_exists = true, enabled = backup, category = (int)TUDCategory.UserChoiceUnknown },
                    new { display_name = "Chat", file_exists = true, enabled = chat, category = (int)TUDCategory.UserChoiceUnknown },
                },
            };
            var tool = new StartupOptimizerTool(ToolEnum.StartupOptimizer.ToString());
            Func<string, bool?> enabledNow = name => ((StartupOptimizerToolResult)tool.Analyze(false)).AllItems.Items.Single(i => i.DisplayName == name).Enabled;
            // the snapshot the first start stored; the items were switched since
            Holds(92, items(false, true));
            Settings.ToolData.SOSnapshot = tool.Analyze(false).ToString();
            Holds(92, items(true, false));
            var events = new EventAggregator();
            var optimizer = new StartupOptimizerViewModel(events);
            events.GetEvent<StartupOptimizerSelectedEvent>().Publish(1);

            optimizer.RevertOKClicked();

            Assert.False(enabledNow("Backup"));
            Assert.True(enabledNow("Chat"));
        }

        [Fact]
        public void DiskDefragAnalyzesThenOptimizesTheSelectedDrive()
        {
            Holds(190, new { drives = new[] { new { drive = "C:", capacity = 1000L, free_space = 600L, fragmented_files = 40L, fragmented_files_size = 400L, file_fragmentation = 25.0 } } });
            var defrag = new DiskDefragTool("ToolModel-DiskDefrag");

            var analyzed = (DiskDefragItem)defrag.PerformDefragAction(ActionEnum.Analyze, new List<string> { "C:" }).Items.Single();
            var optimized = (DiskDefragItem)defrag.PerformDefragAction(ActionEnum.Optimize, new List<string> { "C:" }).Items.Single();

            Assert.Equal(40, analyzed.FragmentedFiles);
            Assert.Equal(0, optimized.FragmentedFiles);
            Assert.Equal(40, optimized.DeFragmentedFiles);
        }

        [Fact]
        public void NetBoosterRestorePutsBackTheOriginalOrTheWindowsDefaultSettings()
        {
            Holds(400, new { tcp_parameters = new { current = Tcp(3000), original = Tcp(1000), @default = Tcp(2000) } });
            var restore = new NetBoosterRestoreViewModel();

            restore.PerformRestore();
            Assert.Equal(1000, restore.ToolResultModel.CurrentTCP.InitialRTO);

            restore.RestoreOriginalChecked = false;
            restore.PerformRestore();
            Assert.Equal(2000, restore.ToolResultModel.CurrentTCP.InitialRTO);
        }

        [Fact]
        public void SearchAndRecoverListsTheDeletedFilesAndRecoversTheSelected()
        {
            Holds(210, new
            {
                items = new[]
                {
                    new { cond = 0, name = "report.doc", path = @"D:\docs\report.doc", size = 10, del = "2024-01-02T00:00:00", err = 0 },
                    new { cond = 0, name = "photo.jpg", path = @"D:\pics\photo.jpg", size = 20, del = "2024-01-03T00:00:00", err = 0 },
                },
            });
            var searchAndRecover = new SearchNRecoveryViewModel(new EventAggregator(), new WindowsDialogs());

            searchAndRecover.Search(@"D:\");
            Assert.Equal(new[] { "report.doc", "photo.jpg" }, searchAndRecover.ToolResultModel.Items.Select(i => i.DisplayName));
            Assert.Equal(2, searchAndRecover.ToolModel.ItemsFound);

            searchAndRecover.ToolResultModel.Items[1].IsSelected = false;
            Assert.True(searchAndRecover.Recover(@"F:\Recovered"));
            Assert.Equal(1, searchAndRecover.ItemsRecovered);
            Assert.Equal(@"F:\Recovered", searchAndRecover.RecoveredFolder);
        }

        [Fact]
        public void AdvancedUninstallerListsTheProgramsAndUninstallsTheSelectedOne()
        {
            Holds(170, new { items = new[] { new { display_name = "Editor", publisher = "B" }, new { display_name = "Viewer", publisher = "A" } } });
            var uninstaller = new AdvancedUninstallerViewModel(new EventAggregator(), null);

            uninstaller.Init(ToolEnum.AdvancedUninstaller);
            WaitFor(() => uninstaller.ToolResultModel != null && !uninstaller.IsProgressState);
            Assert.Equal(new[] { "Editor", "Viewer" }, uninstaller.ToolResultModel.InventoryItems.Select(i => i.DisplayName));

            uninstaller.ToolResultModel.InventoryItems.Single(i => i.DisplayName == "Viewer").IsSelected = true;
            uninstaller.PerformUninstallRepair(ToolEnum.AdvancedUninstaller);
            uninstaller.BtnRefreshListCommand.Execute(null);
            WaitFor(() => uninstaller.ToolResultModel != null && !uninstaller.IsProgressState);

            Assert.Equal(new[] { "Editor" }, uninstaller.ToolResultModel.InventoryItems.Select(i => i.DisplayName));
        }

        [Fact]
        public void DriveScrubberWipeWizardStaysInertWithoutTheDriveScrubberLicence()
        {
            Holds(220, new { usb_available = true, usbdrives = new[] { new { usbdrive = @"E:\ ", usbdrive_ready = true } } });
            var events = new EventAggregator();
            var wipe = new DriveScrubberWipeWizardViewModel(events);

            events.GetEvent<DriveScrubberWipeWizardSelectedEvent>().Publish(0);
            wipe.DriveList.Add(@"E:\");
            wipe.SelectedDriveIdx = 0;

            Assert.True(wipe.InitialState);
            Assert.False(wipe.PerformWipe());
            Assert.DoesNotContain("wiped", ((ToolResultModelBase)new DriveScrubberTool().Analyze(false)).ToString());
        }
    }
}
