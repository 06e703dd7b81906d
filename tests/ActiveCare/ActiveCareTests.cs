using System;
using AU;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.ActiveCare
{
    /// <summary>
    /// ActiveCare: the run the scheduled task starts (the ActiveCare window) and the gate the command line asks first.
    /// </summary>
    [Collection("SMCommon")]
    public class ActiveCareTests
    {
        public ActiveCareTests()
        {
            CommonTestFolder.NewEngineFolder();
        }

        [Theory]
        [InlineData(true, 0, 1, 0L, false)]     // now inside the don't-run hours
        [InlineData(true, 2, 1, 0L, true)]      // outside them, never run
        [InlineData(false, 0, 1, 1L, false)]    // ran an hour ago, runs daily
        [InlineData(false, 0, 1, 25L, true)]    // ran 25 hours ago, runs daily
        [InlineData(false, 0, 0, 25L, false)]   // set to never
        public void RunGateFollowsTheHoursTheFrequencyAndTheLastRun(bool dontRunBetween, int hoursAhead, int frequencyIndex, long ranHoursAgo, bool ready)
        {
            int hour = Utils.DateTimeNow.Hour;
            Settings.UserData.DontRunBetweenCheckbox = dontRunBetween;
            Settings.UserData.DontRunStartIdx = (hour + hoursAhead) % 24;
            Settings.UserData.DontRunEndIdx = (hour + hoursAhead + 1) % 24;
            Settings.UserData.TimeFrameFrequencyIndex = frequencyIndex;
            Settings.UserData.ACLastTimeRunTicks = ranHoursAgo == 0 ? 0 : Utils.DateTimeNow.AddHours(-ranHoursAgo).Ticks;

            Assert.Equal(ready, ActiveCareViewModel.IsActiveCareReadyToRun());
        }

        [Fact]
        public void ActiveCareWindowRepairsTheTasksTurnedOnAndRecordsTheRun()
        {
            Settings.UserData.DontRunBetweenCheckbox = false;
            Settings.UserData.TimeFrameFrequencyIndex = 1;
            Settings.UserData.ACLastTimeRunTicks = 0;
            Settings.UserData.IsPCCleanupInternet = true;
            Settings.UserData.IsPCCleanupWindows = false;
            ToolManagerClass.SetFoundData(33, JsonConvert.SerializeObject(new { items = new[] { new { url = "http://ads.example/track", size = 20 } } }));
            ToolManagerClass.SetFoundData(41, JsonConvert.SerializeObject(new { items = new[] { new { file = @"C:\$Recycle.Bin\old.doc", size = 100 } } }));

            new ActiveCareToasterViewModel(new EventAggregator()).RunActiveCare();

            Assert.False(ActiveCareViewModel.IsActiveCareReadyToRun());
            var analysis = (ToolResultModelBase)new HomePageTool(Profile.Deep).Analyze();
            Assert.Equal(0, analysis.Tools[ToolEnum.InternetCleaner].ItemsFound);
            Assert.Equal(1, analysis.Tools[ToolEnum.WindowsCleaner].Tools[ToolEnum.Recyclebin].ItemsFound);
        }

        [Fact]
        public void ActiveCareRunKeepsTheSubSelectionSavedForATask()
        {
            Settings.UserData.IsPCCleanupInternet = true;
            new HomePageTool(Profile.Activecare).Tools[ToolEnum.InternetCleaner].Tools[(ToolEnum)34].IsSelected = false;
            ToolManagerClass.SetFoundData(34, JsonConvert.SerializeObject(new { items = new[] { new { url = "http://ads.example/keep", size = 20 } } }));

            new ActiveCareToasterViewModel(new EventAggregator()).RunActiveCare();

            Assert.False(new HomePageTool(Profile.Activecare).Tools[ToolEnum.InternetCleaner].Tools[(ToolEnum)34].IsSelected);
            var analysis = (ToolResultModelBase)new HomePageTool(Profile.Deep).Analyze();
            Assert.Equal(1, analysis.Tools[ToolEnum.InternetCleaner].Tools[(ToolEnum)34].ItemsFound);
            new HomePageTool(Profile.Activecare).Tools[ToolEnum.InternetCleaner].Tools[(ToolEnum)34].IsSelected = true;
            ToolManagerClass.SetFoundData(34, null);
        }
    }
}
