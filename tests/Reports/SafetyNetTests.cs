using System.Linq;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SM.Reports.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Common;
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
            _ = CommonTestFolder.AppData;
        }

        [Fact]
        public void UndoOfAnEntryRollsTheRepairBackAndTakesTheEntryOff()
        {
            // a repair the undo file keeps: its result, with the action, tool and id the list shows
            ToolManagerClass.SetFoundData(2, JsonConvert.SerializeObject(new { items = new[] { new { file = @"C:\Temp\undo.bak", size = 100 } } }));
            var tool = new JunkCleanerTool("wizard");
            JObject record = JObject.Parse(((ToolResultModelBase)tool.Repair((ToolResultModelBase)tool.Analyze())).ToString());
            record["ActionName"] = "Clean";
            record["ToolName"] = "Junk Cleaner";
            record["ToolID"] = (int)ToolEnum.JunkCleaner;
            Settings.UndoData.SetProperty(record.ToString(), "637100000000000000");
            var eventAggregator = new EventAggregator();
            var safetyNet = new SafetyNetViewModel(eventAggregator);

            eventAggregator.GetEvent<SafetyNetSelectedEvent>().Publish(0);
            eventAggregator.GetEvent<SafetyNetSelectedEvent>().Publish(0);
            SafetyNetViewModel.SafetyNetItem entry = Assert.Single(safetyNet.SafetyNetItems, i => i.TimeStamp == "637100000000000000");
            safetyNet.SelectedResultModel = entry;
            safetyNet.PerformUndoRepair();

            Assert.DoesNotContain(entry, safetyNet.SafetyNetItems);
            Assert.Equal("", Settings.UndoData.GetProperty("637100000000000000", ""));
            var analysed = (ToolResultModelBase)tool.Analyze();
            Assert.Contains(@"C:\Temp\undo.bak", analysed.Tools[(ToolEnum)2].Items.Select(i => i.DisplayName));
            ToolManagerClass.SetFoundData(2, null);
        }
    }
}
