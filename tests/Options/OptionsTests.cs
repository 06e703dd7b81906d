using System;
using System.Linq;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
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
            CommonTestFolder.NewEngineFolder();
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

        [Fact]
        public void AnInternetExclusionSavedInOneRunIsHonouredByTheNext()
        {
            ToolManagerClass.SetFoundData(35, "{\"items\":[{\"url\":\"http://keep.example/\"},{\"url\":\"http://drop.example/\"}]}");
            var found = (ToolResultModelBase)new InternetCleanerTool("recommended").Analyze();
            InternetCleanerTool.AddExcludedItem(found.Tools[(ToolEnum)35].Items.First(i => i.DisplayName == "http://keep.example/"));

            // the next run of the program: a fresh application domain over the same engine folder
            AppDomain next = AppDomain.CreateDomain("next run", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                next.SetData("appdata", CommonTestFolder.AppData);
                next.SetData("engine", ToolManagerClass.Folder);
                next.DoCallBack(AnalyzeInternetCleaner);

                Assert.Equal("http://drop.example/", next.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(next);
                InternetCleanerTool.RemoveExcludedItem("http://keep.example/");
            }
        }

        private static void AnalyzeInternetCleaner()
        {
            TalneniaFolderPaths.AppDataFolder = (string)AppDomain.CurrentDomain.GetData("appdata");
            ToolManagerClass.Folder = (string)AppDomain.CurrentDomain.GetData("engine");
            var found = (ToolResultModelBase)new InternetCleanerTool("recommended").Analyze();
            AppDomain.CurrentDomain.SetData("result", string.Join(", ", found.Tools[(ToolEnum)35].Items.Select(i => i.DisplayName)));
        }
    }
}
