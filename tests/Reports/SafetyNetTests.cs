using System.Linq;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SM.Reports.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.Reports
{
    [Collection("SMCommon")]
    public class SafetyNetTests
    {
        public SafetyNetTests()
        {
            CommonTestFolder.NewEngineFolder();
        }

        [Fact]
        public void UndoOfAnEntryRollsTheRepairBackAndTakesTheEntryOff()
        {
            // a repair backed up as the registry repair does it (its result into the SafetyNet table) is a SafetyNet entry
            ToolManagerClass.SetFoundData(2, JsonConvert.SerializeObject(new { items = new[] { new { file = @"C:\Temp\undo.bak", size = 100 } } }));
            var tool = new JunkCleanerTool("wizard");
            string before = string.Join(",", Enumerable.Range(0, Settings.UndoData.Count).Select(i => Settings.UndoData.GetAt(i).Item1));
            UserDBController.Instance.InsertValue(ControllerTables.RegistrySafetyNet, "1", ((ToolResultModelBase)tool.Repair((ToolResultModelBase)tool.Analyze())).ToString());
            string timeStamp = Enumerable.Range(0, Settings.UndoData.Count).Select(i => Settings.UndoData.GetAt(i).Item1).Single(k => !before.Contains(k));
            var eventAggregator = new EventAggregator();
            var safetyNet = new SafetyNetViewModel(eventAggregator);

            eventAggregator.GetEvent<SafetyNetSelectedEvent>().Publish(0);
            eventAggregator.GetEvent<SafetyNetSelectedEvent>().Publish(0);
            SafetyNetViewModel.SafetyNetItem entry = Assert.Single(safetyNet.SafetyNetItems, i => i.TimeStamp == timeStamp);
            safetyNet.SelectedResultModel = entry;
            safetyNet.PerformUndoRepair();

            Assert.DoesNotContain(entry, safetyNet.SafetyNetItems);
            Assert.Equal("", Settings.UndoData.GetProperty(timeStamp, ""));
            var analysed = (ToolResultModelBase)tool.Analyze();
            Assert.Contains(@"C:\Temp\undo.bak", analysed.Tools[(ToolEnum)2].Items.Select(i => i.DisplayName));
            ToolManagerClass.SetFoundData(2, null);
        }
    }
}
