using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using BackEnd;
using MELBETIX.ABController;
using MELBETIX.ActiveBridge;
using Newtonsoft.Json.Linq;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Controller.TUDs;
using talnenia.EntitlementDefinitions;
using Xunit;

namespace SystemMechanic.Tests.ActiveBridge
{
    /// <summary>
    /// ActiveBridge (005) and ABController (003) against the back-end stand-in, whose licence server refuses.
    /// </summary>
    [Collection("SMCommon")]
    public class ActiveBridgeTests : IDisposable
    {
        private readonly BackEndServer server;
        private readonly string baseUrl;

        public ActiveBridgeTests()
        {
            server = new BackEndServer(Path.Combine(CommonTestFolder.AppData, "bridge-" + Guid.NewGuid().ToString("N")));
            baseUrl = server.Start();
            talnenia.Controller.Properties.Settings.Default.EntitlementsUrl = baseUrl + "__svc/EntitlementService";
        }

        public void Dispose()
        {
            server.Dispose();
            EntitlementController.ActiveProduct = null;
            // ABManager.Initialize routes the controller's log to the SmartUpdater log file.
            Controller.ExternalLogger = null;
            Controller.ExternalExceptionLogger = null;
        }

        internal static int HistoryCount(string toolId)
        {
            UserDBController.Instance.PrepareHistory();
            return UserDBController.Instance.HistoryTable.Data.Count(h => h.ToolID == toolId);
        }

        internal static string Serve(BackEndServer server, string path, string text)
        {
            string file = Path.Combine(server.Folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        internal static string Sha256(string file)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(file))).Replace("-", "").ToLowerInvariant();
            }
        }

        [Fact]
        public void RefusedActivationStoresTheFailureCodeAndSignalsTheLicensingEvent()
        {
            UserDBController.Instance.DeleteValue(ControllerTables.UserSettingsTable, ControllerConstants.ActivationErrorCode);
            Assert.Equal(-1, ABManager.Instance.GetActivationErrorCode());

            // The licensing event's listener in this process (EntitlementController) raises EntitlementUpdated.
            using (ManualResetEventSlim signalled = new ManualResetEventSlim())
            {
                EntitlementUpdatedHandler listener = () => signalled.Set();
                EntitlementController.EntitlementUpdated += listener;
                try
                {
                    Assert.False(ABManager.Instance.ActivateKey("ABCDE12345FGHIJ", "user@example.com"));
                    Assert.True(signalled.Wait(10000));
                }
                finally
                {
                    EntitlementController.EntitlementUpdated -= listener;
                }
            }
            Assert.Equal((int)talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.EmptyResponse, ABManager.Instance.GetActivationErrorCode());
        }

        [Theory]
        [InlineData(true, 0, true)]
        [InlineData(false, 0, false)]
        [InlineData(true, 1, false)]
        public void TUDsAreKeptOnlyWithTheIniSizeAndHash(bool rightHash, int sizeOffset, bool kept)
        {
            TUDConstants.TUDsFolderPath = Path.Combine(CommonTestFolder.AppData, "tuds-" + Guid.NewGuid().ToString("N"));
            string cab = Serve(server, "sm/supertuds/TUD.cab", "tune-up definitions");
            Serve(server, "sm/supertuds/TUD.ini", "[tuds]\nTUDsFile=" + baseUrl + "sm/supertuds/TUD.cab\nSize=" + (new FileInfo(cab).Length + sizeOffset)
                + "\nSHA256=" + (rightHash ? Sha256(cab) : new string('0', 64)) + "\n");
            BackendConstants.TUDsIniURL = baseUrl + "sm/supertuds/TUD.ini";
            int history = HistoryCount(ControllerConstants.TUDsDefsToolId);

            new TUDsDownloader().UpdateTUDs();

            Assert.Equal(kept, File.Exists(Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDCAB)));
            Assert.Equal(history + (kept ? 1 : 0), HistoryCount(ControllerConstants.TUDsDefsToolId));
        }

        [Theory]
        [InlineData("1.0.1", true)]
        [InlineData("1.0.0", false)]
        public void UpdateCheckComparesTheInstalledVersionWithTheEntitlements(string entitledVersion, bool newer)
        {
            AppProperties.Instance.SetApplicationInfo(TalneniaFolderPaths.MalwareKillerExecutableName);
            string bridge = typeof(UpdaterUtil).Assembly.Location;
            string installed = Path.Combine(Path.GetDirectoryName(bridge), TalneniaFolderPaths.MalwareKillerExecutableName);
            File.Copy(bridge, installed, true);
            try
            {
                Assert.Equal("1.0.0", FileVersionInfo.GetVersionInfo(installed).ProductVersion);
                EntitlementController.ActiveProduct = new Product(JObject.FromObject(new { Id = "PID-1", ProductVersion = entitledVersion }));

                Assert.Equal(newer, UpdaterUtil.IsNewVersionAvailable());
            }
            finally
            {
                File.Delete(installed);
                AppProperties.Instance.SetApplicationInfo(TalneniaFolderPaths.SystemMechanicExecutableName);
            }
        }

        [Fact]
        public void UpdateWithoutTheUpdaterProgramIsNotReportedInstalled()
        {
            string package = "sm/updater/" + SmartUpdaterConstants.talneniaUpdaterFile;
            Serve(server, package, "updater package");
            EntitlementController.ActiveProduct = new Product(JObject.FromObject(new { Id = "PID-1", BaseUpdateUrl = baseUrl + package }));

            Assert.False(new Relocator(false).InstallUpdates());
        }

        [Fact]
        public void UninstallPostsTheEncryptedSerialAndMacRecord()
        {
            BackendConstants.Uninstall_Record_URL = baseUrl + "__svc/sbv/Uninstall.ashx";
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.MACAddress, "00-11-22-33-44-55", true);
            EntitlementController.ActiveProduct = new Product(JObject.FromObject(new { Id = "PID-1", SerialNumber = "SN-0001-TEST" }));

            ASyncMode.BackendUninstallDecrement();

            string posted = File.ReadAllText(Path.Combine(server.UploadsPath, "Uninstall.ashx", "0001.txt"));
            JObject record = JObject.Parse(LockBoxFactoryV3.DecodeString(posted));
            Assert.Equal("SN-0001-TEST", (string)record["SerialNumber"]);
            Assert.Equal(Utils.GetMACAddress(), (string)record["MACAddress"]);
        }

        [Fact]
        public void TUDsUploadCarriesTheMacAddress()
        {
            TUDConstants.TUDsFolderPath = Path.Combine(CommonTestFolder.AppData, "tuds-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(TUDConstants.TUDsFolderPath);
            File.WriteAllText(Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDSIZip), "collected tune-up data");
            BackendConstants.TUDsIniURL = baseUrl + "sm/supertuds/TUD.ini";
            BackendConstants.TUD_Upload_URL = baseUrl + "__svc/sbv/TUDInsert.ashx";
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.MACAddress, "00-11-22-33-44-55", true);
            EntitlementController.ActiveProduct = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId,
                talnenia.EntitlementDefinitions.Entitlements.EntitlementFeatureType.EnableTUDPost, true);

            new TUDsDownloader().UpdateTUDs();

            JObject upload = JObject.Parse(File.ReadAllText(Path.Combine(server.UploadsPath, "TUDInsert.ashx", "0001.txt")));
            Assert.Equal(Utils.GetMACAddress(), (string)upload["MACAddress"]);
        }

        [Theory]
        [InlineData("ActivateFreeEx", true, true)]
        [InlineData("ActivatePaidEx", true, false)]
        [InlineData("ShowAboutUIEx", false, false)]
        public void ABControllerStartsActiveBridgeInTheModeItsCallerAsks(string call, bool activation, bool isFree)
        {
            // The ActiveBridge executable stands here as a script that writes down its arguments.
            string bridge = Path.GetFullPath(AppProperties.Instance.ActiveBridgeExecutable);
            string argsFile = Path.Combine(Path.GetDirectoryName(bridge), "args.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(bridge));
            File.Delete(argsFile);
            File.WriteAllText(bridge, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"" + argsFile + ".part\" && mv \"" + argsFile + ".part\" \"" + argsFile + "\"\n");
            Process.Start("chmod", "+x \"" + bridge + "\"").WaitForExit();

            ABController controller = new ABController();
            typeof(ABController).GetMethod(call).Invoke(controller, new object[] { ApplicationConstants.PG_ApplicationId.ToString() });
            for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
            {
                Thread.Sleep(100);
            }

            string[] args = File.ReadAllLines(argsFile);
            File.Delete(argsFile);
            File.Delete(bridge);

            Assert.True(ABridgeMode.ReadArguments(args));
            Assert.Equal(TalneniaFolderPaths.PrivacyGuardianExecutableName, AppProperties.Instance.ExecutableName);
            Assert.Equal(activation, ABridgeMode.ShowActivationScreen);
            Assert.Equal(!activation, ABridgeMode.ShowAboutScreen);
            Assert.Equal(isFree, ABridgeMode.IsFree);
            AppProperties.Instance.SetApplicationInfo(TalneniaFolderPaths.SystemMechanicExecutableName);
        }
    }
}
