using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.Options
{
    /// <summary>
    /// Options settings as their readers see them. The Options view model itself holds WPF (PresentationCore) types and
    /// does not load here: its setters write Settings.UserData, which is what these tests set.
    /// </summary>
    [Collection("SMCommon")]
    public class OptionsTests
    {
        public OptionsTests()
        {
            _ = CommonTestFolder.AppData;
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void RegistryRepairKeepsItsUndoAsTheSaveUndoOptionSays(bool saveUndo, int backups)
        {
            Settings.UserData.SaveUndoRegisrtyTool = saveUndo;
            int before = UserDBController.Instance.UndoData.Value.RegistrySafetyNet.Length;

            var tool = new RegistryCleanerTool("wizard");
            tool.Repair((ToolResultModelBase)tool.Analyze(), true);

            Assert.Equal(before + backups, UserDBController.Instance.UndoData.Value.RegistrySafetyNet.Length);
        }
    }
}
