using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BackEnd;
using SM.SystemShield;
using SMCommon;
using SystemMechanic.Tests.ActiveBridge;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SSDefs;
using vsecapi;
using Xunit;

namespace SystemMechanic.Tests.SystemShieldDefs
{
    /// <summary>
    /// The definitions update of the defs program (002) against the back-end stand-in and the engine stand-in.
    /// The engine holds definitions 100; the back end serves the chain def.100 -> def.101 -> Current (102).
    /// </summary>
    [Collection("SMCommon")]
    public class AVDownloaderTests : IDisposable
    {
        private readonly BackEndServer server;
        private readonly string baseUrl;

        public AVDownloaderTests()
        {
            string folder = Path.Combine(CommonTestFolder.AppData, "defs-" + Guid.NewGuid().ToString("N"));
            server = new BackEndServer(Path.Combine(folder, "backend"));
            baseUrl = server.Start();
            BackendConstants.AVDefsURL = baseUrl + "ss/v2c/control/ssdefs.ini";
            SystemShieldConstants.DefsFolder = Path.Combine(folder, "defs");
            VSEEngine.Folder = Path.Combine(folder, "engine");
            VSEEngine.Install("100");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private string ServeDefinition(string id, string file, string content, bool corrupt)
        {
            string path = ActiveBridgeTests.Serve(server, "ss/v2c/defs/" + file, content);
            string section = "def." + id;
            string ini = "[" + section + "]\n" + section + ".name=" + file + "\n" + section + ".size=" + new FileInfo(path).Length + "\n"
                + section + ".SHA256=" + ActiveBridgeTests.Sha256(path) + "\n";
            if (corrupt)
            {
                File.AppendAllText(path, "damaged in transit");
            }
            return ini;
        }

        [Theory]
        [InlineData("102", false, true, "102", SMConstants.AVDefsMessage)]
        [InlineData("100", false, true, "100", SMConstants.AVDefsMessage)]
        [InlineData("102", true, false, "100", SMConstants.AVDefsFailedMessage)]
        public void UpdateDefsWalksTheChainToTheServedVersion(string served, bool corrupt, bool updated, string engineVersion, string message)
        {
            ActiveBridgeTests.Serve(server, "ss/v2c/control/ssdefs.ini", "[defs]\nCurVersion=" + served + "\nCurDefsFile=" + baseUrl + "ss/v2c/defs/avdefs.ini\n");
            ActiveBridgeTests.Serve(server, "ss/v2c/defs/avdefs.ini",
                ServeDefinition("100", "d101.dat", "VSEDAT 101\n", corrupt) + "def.100.nextId=101\n"
                + ServeDefinition("101", "d102.dat", "VSEDAT 102\n", corrupt) + "def.101.nextId=Current\n"
                + ServeDefinition("Current", "full.dat", "VSEDAT 102\nfull\n", corrupt) + "def.Current.nextId=Current\n");
            int history = ActiveBridgeTests.HistoryCount(ControllerConstants.SystemShieldToolId);

            bool result = false;
            string received = ReceivePipeMessage(() => result = new AVDownloader().UpdateDefs());

            Assert.Equal(updated, result);
            Assert.Equal(message, received);
            Assert.Equal(engineVersion, ReadEngineVersion());
            Assert.Equal(served != "100", Directory.GetFiles(SystemShieldConstants.DefsFolder).Any(f => f.EndsWith(SystemShieldConstants.AVDefsIni)));
            Assert.Equal(history + (updated ? 1 : 0), ActiveBridgeTests.HistoryCount(ControllerConstants.SystemShieldToolId));
        }

        [Fact]
        public void EngineInstallDownloadsThePackageAndReportsTheInstallerResult()
        {
            VSEEngine.Uninstall();
            ActiveBridgeTests.Serve(server, "ss/v2c/engine/" + (Environment.Is64BitProcess ? SystemShieldConstants.AVEnginex64MSI : SystemShieldConstants.AVEnginex86MSI), "engine package");
            BackendConstants.AVEngineURL = baseUrl + "ss/v2c/engine/";
            bool result = true;

            // msiexec does not run here: the installer's failure is what gets reported.
            Assert.Equal(SMConstants.AVInstallFailed, ReceivePipeMessage(() => result = new AVDownloader().InstallAVEngine()));
            Assert.False(result);
            Assert.Equal("engine package", File.ReadAllText(Path.Combine(SystemShieldConstants.DefsFolder, SystemShieldConstants.AVEngineMSI)));
        }

        internal static string ReceivePipeMessage(Action job)
        {
            using (NamedPipeServerStream pipe = new NamedPipeServerStream(CommonConstants.MessagingNamedPipe, PipeDirection.InOut))
            {
                Task<string> listener = Task.Run(() =>
                {
                    pipe.WaitForConnection();
                    byte[] buffer = new byte[256];
                    return Encoding.Unicode.GetString(buffer, 0, pipe.Read(buffer, 0, buffer.Length));
                });
                job();
                Assert.True(listener.Wait(15000));
                return listener.Result;
            }
        }

        private static string ReadEngineVersion()
        {
            using (AVDefsDownloader engine = new AVDefsDownloader())
            {
                engine.Init();
                return engine.GetDefVersion();
            }
        }
    }
}
