using System;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using SystemMechanic.Dashboard;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.Overview
{
    /// <summary>
    /// The overview's jobs that run without WPF. The view model is taken without its constructor's start (tool engine,
    /// SystemShield, the refresh thread on the named events) and given the event aggregator and the commands its views
    /// bind; the settings and the user store are in the SMCommon tests' temp folder.
    /// </summary>
    [Collection("SMCommon")]
    public class OverviewViewModelTests
    {
        public OverviewViewModelTests()
        {
            CommonTestFolder.NewEngineFolder();
        }

        private static OverviewViewModel Overview()
        {
            var overview = (OverviewViewModel)FormatterServices.GetUninitializedObject(typeof(OverviewViewModel));
            overview.EventAggregator = new EventAggregator();
            overview.ProblemsViewModel();
            return overview;
        }

        private static object Call(OverviewViewModel overview, string method, params object[] args)
        {
            return typeof(OverviewViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(overview, args);
        }

        [Theory]
        [InlineData(0, 24)]
        [InlineData(1, 72)]
        [InlineData(2, 168)]
        [InlineData(3, 24000)]
        public void HidingATileHidesItsToolForTheChosenTime(int choice, int hours)
        {
            OverviewViewModel overview = Overview();

            overview.InternetCleanerSelectedIndex = 1;
            Assert.True(overview.IsHideDialogVisible);
            overview.HideSelectedIndex = choice;
            overview.HideOKCommand.Execute(null);

            DateTime until = Utils.ConvertToDate(Settings.UserData.GetProperty(Settings.UserData.HideToolExpiryDate + "_30", ""));
            Assert.InRange((until - Utils.DateTimeNow).TotalHours, hours - 1, hours);
            Assert.True((bool)Call(overview, "UseSavedToolResult", 30));
            Assert.False(overview.IsHideDialogVisible);
            Assert.Equal(-1, overview.InternetCleanerSelectedIndex);
        }

        [Theory]
        [InlineData(400, -1, false, false)]
        [InlineData(401, 2, false, true)]
        [InlineData(402, -1, true, false)]
        [InlineData(403, 2, true, true)]
        public void AToolStaysHiddenUntilItsTimeEnds(int toolId, int hours, bool repairCredit, bool hidden)
        {
            Utils.HideTool(toolId, hours, repairCredit);

            Assert.Equal(hidden, (bool)Call(Overview(), "UseSavedToolResult", toolId));
        }

        [Fact]
        public void AToolHiddenForGoodStaysHidden()
        {
            Settings.UserData.SetProperty(talnenia.Resources.Resources.Resources.DontShowToolAgain, Settings.UserData.HideToolExpiryDate + "_404");

            Assert.True((bool)Call(Overview(), "UseSavedToolResult", 404));
        }

        [Fact]
        public void TheNewestStoredAnalysisIsShown()
        {
            ToolManagerClass.SetFoundData(31, JsonConvert.SerializeObject(new { items = new[] { new { file = "a.tmp", size = 10 }, new { file = "b.tmp", size = 20 } } }));
            OverviewViewModel overview = Overview();
            overview.HomePageTool = new HomePageTool(DashboardSettings.ProfileName);

            new HomePageTool(DashboardSettings.QuickScanProfile).Analyze(true);
            var deep = (HomePageToolResult)new HomePageTool(DashboardSettings.DeepScanProfile).Analyze(true);
            Call(overview, "ReadToolResult");
            Assert.Equal(DashboardSettings.DeepScanProfile, overview.CurrentToolResult.ProfileName);
            Assert.InRange(overview.CurrentToolResult.Tools[ToolEnum.InternetCleaner].ItemsFound, 2, long.MaxValue);
            Assert.Equal(deep.Tools[ToolEnum.InternetCleaner].ItemsFound, overview.CurrentToolResult.Tools[ToolEnum.InternetCleaner].ItemsFound);

            new HomePageTool(DashboardSettings.QuickScanProfile).Analyze(true);
            Call(overview, "ReadToolResult");
            Assert.Equal(DashboardSettings.QuickScanProfile, overview.CurrentToolResult.ProfileName);
            ToolManagerClass.SetFoundData(31, null);
        }

        [Theory]
        [InlineData("RAMJetSelectedIndex", 1, ToolEnum.RAMJet)]
        [InlineData("BPSelectedIndex", 0, ToolEnum.InstallBrowsingProtection)]
        [InlineData("BPFreeSelectedIndex", 0, ToolEnum.InstallBrowsingProtectionFree)]
        public void HidingTheRAMJetAndByePassTilesHidesTheirOwnTool(string tile, int hideChoice, ToolEnum toolId)
        {
            OverviewViewModel overview = Overview();

            typeof(OverviewViewModel).GetProperty(tile).SetValue(overview, hideChoice);
            overview.HideOKCommand.Execute(null);

            Assert.True((bool)Call(overview, "UseSavedToolResult", (int)toolId));
        }
    }
}
