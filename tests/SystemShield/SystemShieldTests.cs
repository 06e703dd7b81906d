using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using SM.SystemShield;
using SM.SystemShield.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using vsecapi;
using Xunit;

namespace SystemMechanic.Tests.SystemShield
{
    /// <summary>
    /// The SystemShield jobs over the vsecapi stand-in, whose engine folder is a temp folder per test; the user store
    /// and settings are the SMCommon tests' temp app data folder.
    /// </summary>
    [Collection("SMCommon")]
    public class SystemShieldTests : IDisposable
    {
        private readonly string folder = Path.Combine(CommonTestFolder.AppData, "ss-" + Guid.NewGuid().ToString("N"));
        private readonly Products products = EntitlementController.Products;
        private readonly Component systemShield = EntitlementController.SystemShield;
        private readonly long started = DateTime.Now.Ticks;

        public SystemShieldTests()
        {
            VSEEngine.Folder = Path.Combine(folder, "engine");
            VSEEngine.Install("2024.1");
            EntitlementController.Products = new Products
            {
                EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.SS, (int)ComponentState.Full)
            };
            EntitlementController.SystemShield = new Component(EntitlementFeatureType.SS);
            Settings.UserData.SSFirstActionComboBoxIdx = 0;
        }

        public void Dispose()
        {
            EntitlementController.Products = products;
            EntitlementController.SystemShield = systemShield;
            VSEEngine.Folder = null;
        }

        private string Plant(string path, bool infected = true)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, infected ? @"X5O!P%@AP[4\PZX54(P^)7CC)7}$" + "EICAR-STANDARD-ANTIVIRUS-TEST-" + "FILE!$H+H*" : "clean");
            return path;
        }

        private List<HistoryColumns> NewHistory(EventAggregator ea, string type)
        {
            SSHistoryViewModel history = new SSHistoryViewModel(ea);
            ea.GetEvent<SSHistorySelectedEvent>().Publish(0);
            return (history.HistoryItems ?? new List<HistoryColumns>()).Where(h => h.Type == type && long.Parse(h.TimeStamp) >= started).ToList();
        }

        [Fact]
        public void FullScanOfTheSelectedDriveQuarantinesThePlantedFileAndRecordsHistory()
        {
            string drive = Path.Combine(folder, "drive") + Path.DirectorySeparatorChar;
            string infected = Plant(Path.Combine(drive, "sub", "eicar.com"));
            Plant(Path.Combine(drive, "readme.txt"), false);
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSSelectedDrivesList, "");
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSFullScanDateTime, "");
            new SSProSettingsViewModel.SSDriveItem { Drive = drive }.IsUsed = true;
            EventAggregator ea = new EventAggregator();
            AntiMalwareProViewModel dashboard = new AntiMalwareProViewModel(ea, new WindowsDialogs());
            SSWizardScanViewModel wizard = new SSWizardScanViewModel(ea, dashboard);

            ea.GetEvent<SSWizardScanSelectedEvent>().Publish("");

            // the date is saved after the scan shows complete
            Assert.True(SpinWait.SpinUntil(() => wizard.IsScanComplete && dashboard.LastScanDate != null, 20000));
            Assert.Equal(new[] { 2, 1, 1 }, new[] { wizard.FilesScannedInt, wizard.DetectedInfectionsInt, wizard.NeutralizedInfectionsInt });
            Assert.False(File.Exists(infected));
            Assert.Equal(infected, new CVSEQuarantine().GetItems().Single().OriginalPath);
            HistoryColumns row = Assert.Single(NewHistory(ea, Resources.Scan));
            Assert.Equal(Resources.SS_Action_Disinfect_Quarantine, row.ToolName);
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSSelectedDrivesList, "");
        }

        [Fact]
        public void QuarantineDeletesWithPromptIgnoresTheResetIndexAndRestoresWithoutPrompt()
        {
            string first = Plant(Path.Combine(folder, "scan", "a.com"));
            string second = Plant(Path.Combine(folder, "scan", "b.com"));
            AVScanner scanner = new AVScanner();
            Assert.True(scanner.Init(null));
            scanner.ScanDirectory(Path.Combine(folder, "scan"));
            scanner.Dispose();
            Settings.UserData.DeleteDontPromptAgainChecked = false;
            Settings.UserData.RestoreDontPromptAgainChecked = false;
            EventAggregator ea = new EventAggregator();
            SSQuarantineViewModel quarantine = new SSQuarantineViewModel(ea);
            ea.GetEvent<SSQuarantineSelectedEvent>().Publish(0);
            Assert.True(SpinWait.SpinUntil(() => quarantine.SSModels != null && quarantine.SSModels.Count == 2, 10000));

            quarantine.SSModels.Single(m => m.Name == first).IsSelected = true;
            quarantine.ActionSelectedIndex = 0;
            Assert.True(quarantine.ConfirmDeleteDialog);
            quarantine.DeleteConfirmCommand.Execute(null);

            SSQuarantineModel left = Assert.Single(quarantine.SSModels);
            Assert.Equal(second, left.Name);
            quarantine.ActionSelectedIndex = -1;
            Assert.False(quarantine.ConfirmRestoreDialog);
            quarantine.RestoreDontPromptAgainChecked = true;
            left.IsSelected = true;
            quarantine.ActionSelectedIndex = 1;

            Assert.Empty(quarantine.SSModels);
            Assert.False(File.Exists(first));
            Assert.True(File.Exists(second));
            Assert.Equal(new[] { Resources.SS_Action_Deleted, Resources.SS_Action_Restored }, NewHistory(ea, Resources.SS_Action_ProcessQuarantine).Select(h => h.ToolName).OrderBy(n => n == Resources.SS_Action_Restored));
            Settings.UserData.RestoreDontPromptAgainChecked = false;
        }

        [Theory]
        [InlineData(0, "SS_Action_Disinfect_Quarantine")]
        // the engine can't clean the test file
        [InlineData(1, "SS_Action_Failed")]
        public void RealTimeDetectionReachesTheCallbackAndHistory(int firstAction, string actionTaken)
        {
            Settings.UserData.SSFirstActionComboBoxIdx = firstAction;
            string infected = Plant(Path.Combine(folder, "opened", "c.com"));
            SSModel detected = null;
            ActiveProtection protection = new ActiveProtection();
            Assert.True(protection.Init(m => { detected = m; return 0; }, null));
            protection.RTPEnabled = true;

            CVSEActiveProtection.FileAccessed(infected);
            protection.RTPEnabled = false;
            protection.Dispose();

            Assert.Equal(infected, detected.FileName);
            Assert.Equal("TestFile", detected.DetectionType);
            Assert.Equal(Resources.ResourceManager.GetString(actionTaken), detected.ActionTaken);
            Assert.Equal(firstAction == 1, File.Exists(infected));
            Assert.Equal(detected.ActionTaken, Assert.Single(NewHistory(new EventAggregator(), Resources.SS_RealTimeProtection)).ToolName);
        }

        [Fact]
        public void ExclusionsAreKeptByTheEngineAndSkippedByTheScan()
        {
            string root = Path.Combine(folder, "excl");
            string excludedFile = Plant(Path.Combine(root, "keep.com"));
            string excludedFolder = Path.Combine(root, "tools");
            Plant(Path.Combine(excludedFolder, "x.com"));
            Plant(Path.Combine(root, "notes.tmp"));
            string found = Plant(Path.Combine(root, "found.com"));
            ActiveProtection writer = new ActiveProtection();
            Assert.True(writer.Init(null, null));
            writer.ExcludedExt = new List<string> { "tmp" };
            writer.ExcludedFile = new List<string> { excludedFile };
            writer.ExcludedFolder = new List<string> { excludedFolder };
            writer.Dispose();

            ActiveProtection reader = new ActiveProtection();
            Assert.True(reader.Init(null, null));
            Assert.Equal(new[] { "tmp" }, reader.ExcludedExt);
            Assert.Equal(new[] { excludedFile }, reader.ExcludedFile);
            Assert.Equal(new[] { excludedFolder }, reader.ExcludedFolder);
            reader.Dispose();
            List<string> detected = new List<string>();
            AVScanner scanner = new AVScanner();
            Assert.True(scanner.Init(null));
            scanner.AVDetectionEvent += m => detected.Add(m.FileName);
            scanner.ScanDirectory(root);
            scanner.Dispose();

            Assert.Equal(new[] { found }, detected);
            Assert.True(File.Exists(excludedFile));
        }

        [Fact]
        public void SettingsViewModelWritesWhatTheTrayReads()
        {
            // the constructor lists the drives through the WPF dispatcher; the setters are plain
            SSProSettingsViewModel settings = (SSProSettingsViewModel)FormatterServices.GetUninitializedObject(typeof(SSProSettingsViewModel));

            settings.SSDisplayMessageInfectionFoundIsChecked = false;
            settings.SSShowStatusIconInTrayIsChecked = false;
            settings.SSFirstActionComboBoxIdx = 2;
            settings.SSFourthActionComboBoxIdx = 1;
            settings.DeletePromptAgainChecked = false;

            UserData tray = new UserData();
            Assert.False(tray.SSDisplayMessageInfectionFoundIsChecked);
            Assert.False(tray.SSShowStatusIconInTrayIsChecked);
            Assert.Equal(2, tray.SSFirstActionComboBoxIdx);
            Assert.Equal(1, tray.SSFourthActionComboBoxIdx);
            Assert.True(tray.DeleteDontPromptAgainChecked);
            Assert.Equal(tagActiveProtectionScanningMode.eScanningModeDatabaseDelete, SystemShieldUtil.GetScanningMode());
            settings.SSDisplayMessageInfectionFoundIsChecked = true;
            settings.SSShowStatusIconInTrayIsChecked = true;
            settings.DeletePromptAgainChecked = true;
        }

        [Fact]
        public void RealTimeProtectionSwitchesOffBesideAnotherAntivirusButNotOn()
        {
            CommonTestFolder.NewEngineFolder();
            ToolManagerClass.SetFoundData((int)ToolEnum.SecurityInfo, "{\"antivirus\":[{\"display_name\":\"Other Antivirus\",\"state\":0}]}");
            EventAggregator ea = new EventAggregator();
            int conflicts = 0;
            ea.GetEvent<SystemShieldAVConflictEvent>().Subscribe(id => conflicts++);
            ActiveProtection protection = new ActiveProtection();
            Assert.True(protection.Init(null, null));
            protection.RTPEnabled = true;
            // the settings screen as its Initialize command leaves it (the constructor lists the drives through the WPF dispatcher)
            SSProSettingsViewModel settings = (SSProSettingsViewModel)FormatterServices.GetUninitializedObject(typeof(SSProSettingsViewModel));
            typeof(SSProSettingsViewModel).GetField("m_EventAggregator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, ea);
            typeof(SSProSettingsViewModel).GetField("activeProt", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, protection);

            settings.SSEnableRealTimeProtectionIsChecked = false;
            Assert.False(protection.RTPEnabled);
            Assert.Equal(0, conflicts);
            settings.SSEnableRealTimeProtectionIsChecked = true;

            Assert.False(protection.RTPEnabled);
            Assert.Equal(1, conflicts);
            protection.Dispose();
        }

        [Fact]
        public void AFileTheEngineFailsToCleanIsListedAndRecordedAsFailed()
        {
            Settings.UserData.SSFirstActionComboBoxIdx = 1;
            string infected = Plant(Path.Combine(folder, "clean", "eicar.com"));
            var listed = new List<SSModel>();
            AVScanner scanner = new AVScanner();
            scanner.AVDetectionEvent += listed.Add;
            Assert.True(scanner.Init(null));

            scanner.ScanDirectory(Path.GetDirectoryName(infected));
            scanner.Dispose();

            Assert.Equal(Resources.SS_Action_Failed, Assert.Single(listed).ActionTaken);
            Assert.Equal(Resources.SS_Action_Failed, Assert.Single(NewHistory(new EventAggregator(), Resources.Scan)).ToolName);
        }

        [Fact]
        public void ThePipesScanRouteStartsAScanOnlyWithTheEngineInstalled()
        {
            EventAggregator ea = new EventAggregator();
            AntiMalwareProViewModel dashboard = new AntiMalwareProViewModel(ea, new WindowsDialogs());
            int scans = 0;
            ea.GetEvent<SSWizardScanSelectedEvent>().Subscribe(path => scans++);
            string engine = VSEEngine.Folder;

            VSEEngine.Folder = Path.Combine(folder, "no-engine");
            ea.GetEvent<SystemShieldUpdateEvent>().Publish(3);
            Assert.Equal(0, scans);
            Assert.False(dashboard.IsSystemShieldInstalled);

            VSEEngine.Folder = engine;
            ea.GetEvent<SystemShieldUpdateEvent>().Publish(3);
            Assert.Equal(1, scans);
        }
    }
}
