using System.Linq;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using Xunit;

namespace SystemMechanic.Tests.Common
{
    [Collection("SMCommon")]
    public class UserDBControllerTests
    {
        public UserDBControllerTests()
        {
            _ = CommonTestFolder.AppData;
        }

        [Fact]
        public void ValuesAreInsertedSelectedReplacedAndDeleted()
        {
            UserDBController db = UserDBController.Instance;
            db.InsertValue(ControllerTables.StartupOptimizerKeepOnTable, "Updater", "on", true);
            db.InsertValue(ControllerTables.StartupOptimizerKeepOnTable, "Updater", "off", true);
            db.InsertValue(ControllerTables.StartupOptimizerKeepOnTable, "Agent", "on", true);

            Assert.Equal("off", db.SelectValue(ControllerTables.StartupOptimizerKeepOnTable, "Updater"));
            db.PrepareUserData();
            Assert.Equal(new[] { "Updater", "Agent" }, db.UserData.StartupOptimizerKeepOnTable.Select(c => c.Name));

            db.DeleteValue(ControllerTables.StartupOptimizerKeepOnTable, "Updater");
            Assert.Equal("", db.SelectValue(ControllerTables.StartupOptimizerKeepOnTable, "Updater"));
            Assert.False(db.SelectBoolValue(ControllerTables.HomePageTable, "missing"));
        }

        [Fact]
        public void StatementsUpdateAndDeleteRows()
        {
            UserDBController db = UserDBController.Instance;
            Assert.Null(db.SelectRows("NeverWritten", 0, ControllerTables.TableId, "", true));
            db.InsertIfNotFoundRow(ControllerTables.JunkFilePatternsTable, "*.tmp", "Temporary files");
            db.InsertIfNotFoundRow(ControllerTables.JunkFilePatternsTable, "*.o'ld", "Old files");

            db.ExecuteStatement("UPDATE JunkFilePatterns SET Setting = '*.bak', Value = 'Backups' WHERE Setting = '*.tmp'");
            db.ExecuteStatement("DELETE FROM JunkFilePatterns WHERE Setting='*.o''ld'");

            var rows = db.SelectRows(ControllerTables.JunkFilePatternsTable, 0, ControllerTables.TableId, "", true);
            Assert.Equal("*.bak", Assert.Single(rows)[ControllerConstants.Name_Column]);
            Assert.Equal("Backups", rows[0][ControllerConstants.Value_Column]);
        }

        [Fact]
        public void HistoryKeepsEntryOrderAndIsSavedBack()
        {
            UserDBController db = UserDBController.Instance;
            db.InsertHistory(ControllerConstants.SystemShieldToolId, "Quarantined", "1", "Scan", "100", "first");
            db.InsertHistory(ControllerConstants.AVDefsToolId, "Definitions", "2", "Update", "200", "second");

            db.PrepareHistory();
            Assert.Equal("second", db.HistoryTable.Data.Last().ActionDescr);
            db.HistoryTable.Data = db.HistoryTable.Data.Where(h => h.ToolID != ControllerConstants.AVDefsToolId).ToArray();
            db.SaveHistory();
            db.InsertHistory(ControllerConstants.AVDefsToolId, "Definitions", "3", "Update", "300", "third");

            db.PrepareHistory();
            Assert.Equal(new[] { "third", "first" }, db.HistoryTable.Data.Reverse().Select(h => h.ActionDescr).Where(d => d != "").Take(2));
        }
    }
}
