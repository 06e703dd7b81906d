using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using BackEnd;
using Program = talnenia.SSTray.Program;
using SM.SystemShield;
using SM.SystemShield.ViewModels;
using SMCommon;
using SystemMechanic.Tests.Common;
using SystemMechanic.Tests.SystemShieldDefs;
using talnenia.Common;
using talnenia.Controller;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Infrastructure;
using vsecapi;
using Xunit;

namespace SystemMechanic.Tests.SSTray
{
    /// <summary>
    /// SSTray runs each switch in a process of its own: here each case runs in a fresh application domain (its own statics:
    /// engine and Security Center folders, licence state) over an installed engine in a temp folder.
    /// SSTrayApp holds WPF-typed window fields, so Mono can't load it (nor JIT Program.Main): the tests call what Main and the
    /// menu handlers call.
    /// </summary>
    public class SSTrayTests : IDisposable
    {
        // the product's Security Center registrations (WSCUtils), as an earlier /register left them
        private const string AVProductGuid = "{2565CEEE-6BDB-4A6D-AD6D-F682F2695014}";
        private const string ASProductGuid = "{29ED29F4-6F1F-4344-BAF4-882897030A2E}";

        private const string Eicar = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "sstray-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Theory]
        [InlineData("/register", false, false, "AV 0 True, AS 0 True|False")]
        [InlineData("/enable", false, true, "AV 0 True, AS 0 True|True")]
        [InlineData("/disable", true, true, "AV 2 True, AS 2 True|False")]
        [InlineData("/unregister", true, true, "|False")]
        [InlineData("/updated", true, true, "AV 0 True, AS 0 True|True")]
        [InlineData("/updated", false, true, "AV 2 True, AS 2 True|False")]
        [InlineData("/defexpired", true, true, "AV 0 False, AS 0 False|True")]
        public void SwitchReachesEngineAndSecurityCenter(string option, bool protectionOn, bool registered, string expected)
        {
            Assert.Equal(expected, RunFresh(RunSwitch, "option", option, "on", protectionOn, "registered", registered));
        }

        [Fact]
        public void RegistrationOfOneRunIsUpdatedByTheNext()
        {
            RunFresh(RunSwitch, "option", "/register", "on", true, "registered", false);

            Assert.Equal("AV 2 True, AS 2 True|False", RunFresh(RunSwitch, "option", "/disable", "on", true, "registered", false));
        }

        [Fact]
        public void LaunchSendsTheSystemShieldScreenToSystemMechanic()
        {
            Assert.Equal(SMConstants.AVDisplaySS, RunFresh(RunLaunch));
        }

        [Fact]
        public void RefusingLicenceServerKeepsProductScreensAndProtectionClosed()
        {
            using (var server = new BackEndServer(Path.Combine(folder, "backend")))
            {
                string url = server.Start() + "__svc/EntitlementService";

                Assert.Equal("False False False False 0", RunFresh(RunLicenceGate, "url", url));
            }
        }

        [Fact]
        public void TheTraysSwitchShowsWhatItsSecondProcessSetInTheEngine()
        {
            // the tray's menu runs "SSTray.exe /disable" as a second process; the tray learns the result from the engine
            Assert.Equal("True False", RunBeside(StartTrayProtection, () => { UseFolders(); Program.HandleCommandLine(new[] { "/disable" }); },
                () => Report(protection.RTPEnabled.ToString())));
        }

        [Fact]
        public void TheTrayReadsTheSettingsSystemMechanicSaved()
        {
            Assert.Equal("True", RunBeside(() =>
            {
                UseFolders();
                ((BaseSettings)Settings.UserData).Updated += (sender, saved) =>
                {
                    if (!Settings.UserData.SSDisplayMessageInfectionFoundIsChecked)
                    {
                        followed.Set();
                    }
                };
            }, () =>
            {
                UseFolders();
                // System Mechanic's SystemShield settings: "Display a message when an infection is found" unchecked
                ((SSProSettingsViewModel)FormatterServices.GetUninitializedObject(typeof(SSProSettingsViewModel))).SSDisplayMessageInfectionFoundIsChecked = false;
            }, () => Report()));
        }

        [Fact]
        public void TheTrayHearsThatSystemMechanicRemovedTheEngine()
        {
            Assert.Equal("True", RunBeside(() => SystemShieldUtil.SystemShieldUninstalled += followed.Set, () =>
            {
                InstallEngine(true);
                // no programs beside it: the tray and the defs program it would start are not run here
                SMConstants.AppLocation = Path.Combine(Get<string>("folder"), "programs");
                SystemShieldUtil.UnInstallAVEngine();
            }, () => Report()));
        }

        private static readonly ManualResetEventSlim followed = new ManualResetEventSlim();
        private static ActiveProtection protection;

        private static void StartTrayProtection()
        {
            InstallEngine(true);
            Product product = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.SS, (int)ComponentState.Full);
            EntitlementController.Products = new Products { product };
            EntitlementController.SystemShield = new Component(EntitlementFeatureType.SS);
            // as the tray's InitUI: its SettingChange updates the menu and icon
            protection = new ActiveProtection();
            protection.Init(null, followed.Set);
        }

        /// <summary>
        /// The tray's result: whether it followed the change (within 10 s), then what it shows
        /// </summary>
        private static void Report(string shown = null)
        {
            AppDomain.CurrentDomain.SetData("result", followed.Wait(10000) + (shown == null ? "" : " " + shown));
        }

        /// <summary>
        /// The tray and another program at once, each in an application domain of its own
        /// </summary>
        private string RunBeside(CrossAppDomainDelegate startTray, CrossAppDomainDelegate other, CrossAppDomainDelegate trayResult)
        {
            AppDomain tray = CreateDomain();
            AppDomain program = CreateDomain();
            try
            {
                tray.DoCallBack(startTray);
                program.DoCallBack(other);
                tray.DoCallBack(trayResult);
                return (string)tray.GetData("result");
            }
            finally
            {
                AppDomain.Unload(tray);
                AppDomain.Unload(program);
            }
        }

        private AppDomain CreateDomain(params object[] data)
        {
            AppDomain domain = AppDomain.CreateDomain("SSTray", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("folder", folder);
            for (int i = 0; i < data.Length; i += 2)
            {
                domain.SetData((string)data[i], data[i + 1]);
            }
            return domain;
        }

        private string RunFresh(CrossAppDomainDelegate run, params object[] data)
        {
            AppDomain domain = CreateDomain(data);
            try
            {
                domain.DoCallBack(run);
                return (string)domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static T Get<T>(string name)
        {
            return (T)AppDomain.CurrentDomain.GetData(name);
        }

        private static void UseFolders()
        {
            TalneniaFolderPaths.AppDataFolder = Get<string>("folder");
            VSEEngine.Folder = Path.Combine(Get<string>("folder"), "vsecapi");
            WscDll.Folder = Path.Combine(Get<string>("folder"), "wsc");
        }

        private static void InstallEngine(bool protectionOn)
        {
            UseFolders();
            VSEEngine.Install("1.0");
            new CVSEActiveProtectionClass().ScanningMode = protectionOn ? tagActiveProtectionScanningMode.Enabled : tagActiveProtectionScanningMode.Disabled;
        }

        private static void RunSwitch()
        {
            InstallEngine(Get<bool>("on"));
            if (Get<bool>("registered"))
            {
                WscDll.RegisterAV(AVProductGuid, "", "", "", "", false, false, 1, false);
                WscDll.RegisterAS(ASProductGuid, "", "", "", "", false, false, 1, false);
            }

            Program.HandleCommandLine(new[] { Get<string>("option") });

            string securityCenter = string.Join(", ", WscDll.Products.Select(p => p.Kind + " " + p.State + " " + p.UpToDate));
            bool protecting = new CVSEActiveProtectionClass().ScanningMode != tagActiveProtectionScanningMode.Disabled;
            AppDomain.CurrentDomain.SetData("result", securityCenter + "|" + protecting);
        }

        private static void RunLaunch()
        {
            InstallEngine(false);
            // System Mechanic runs and listens on its pipe
            using (new Mutex(true, CommonConstants.ApplicationGuid))
            {
                AppDomain.CurrentDomain.SetData("result", AVDownloaderTests.ReceivePipeMessage(() => Program.HandleCommandLine(new[] { "/launch" })));
            }
        }

        private static void RunLicenceGate()
        {
            InstallEngine(true);
            talnenia.Controller.Properties.Settings.Default.EntitlementsUrl = Get<string>("url");
            // behind the tray's licence check: the product it leaves in memory, without entitlements
            Product product = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId);
            EntitlementController.Products = new Products { product };
            EntitlementController.ActiveProduct = product;

            // what the product menu items run before their gate, and what InitUI starts
            EntitlementController.ValidateLicense();
            int detections = 0;
            bool protecting = new ActiveProtection().Init(model => ++detections, null);
            string file = Path.Combine(Get<string>("folder"), "eicar.com");
            File.WriteAllText(file, Eicar);
            CVSEActiveProtection.FileAccessed(file);

            AppDomain.CurrentDomain.SetData("result", string.Join(" ", EntitlementController.IsSystemShield,
                EntitlementController.IsPrivacyGuardian, EntitlementController.IsMalwareKiller, protecting, detections));
        }
    }
}
