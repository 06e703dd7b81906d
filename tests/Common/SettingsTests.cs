using System;
using System.IO;
using talnenia.Common;
using talnenia.Controller;
using Xunit;

namespace SystemMechanic.Tests.Common
{
    [Collection("SMCommon")]
    public class SettingsTests
    {
        private readonly string settingsFile = Path.Combine(CommonTestFolder.AppData, ControllerConstants.SettingsDatabaseName);

        [Fact]
        public void SettingSavedByOneProgramKeepsWhatAnotherSavedMeanwhile()
        {
            UserData systemMechanic = new UserData();
            UserData activeBridge = new UserData();

            activeBridge.TUDsDownloadDate = new DateTime(2020, 1, 2);
            systemMechanic.ShowHintsAndTips = false;

            Assert.Equal(new DateTime(2020, 1, 2), new UserData().TUDsDownloadDate);
        }

        [Fact]
        public void SettingSavedOverADamagedFileKeepsTheOtherSettings()
        {
            UserData settings = new UserData();
            settings.TUDsDownloadDate = new DateTime(2020, 1, 2);
            File.WriteAllText(settingsFile + ".new", "{ damaged");
            File.Replace(settingsFile + ".new", settingsFile, null);

            settings.ShowHintsAndTips = false;

            Assert.Equal(new DateTime(2020, 1, 2), new UserData().TUDsDownloadDate);
        }

        [Fact]
        public void LegacyUserListIsMigratedAndDeleted()
        {
            DateTime downloaded = new DateTime(2019, 5, 1);
            string legacy = Path.Combine(CommonTestFolder.AppData, ControllerConstants.UserDatabaseName);
            File.WriteAllText(legacy, "{\"UserSettingsTable\":[{\"Name\":\"PromptBeforeRepair\",\"Value\":\"False\"}," +
                "{\"Name\":\"TUDsDownloadDate\",\"Value\":\"" + downloaded.Ticks + "\"},{\"Name\":\"NoSuchSetting\",\"Value\":\"1\"}]}");

            UserData migrated = new UserData();

            Assert.False(File.Exists(legacy));
            Assert.False(migrated.PromptBeforeRepair);
            Assert.Equal(downloaded, migrated.TUDsDownloadDate);
            Assert.DoesNotContain("NoSuchSetting", File.ReadAllText(settingsFile));
        }
    }
}
