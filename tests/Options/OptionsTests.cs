using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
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
        public void BackEndRequestsGoThroughTheProxyTheOptionsSave()
        {
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            Task<string> requestLine = Task.Run(() =>
            {
                using (TcpClient client = proxy.AcceptTcpClient())
                {
                    var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                    string line = reader.ReadLine(), header;
                    int length = 0;
                    while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                    {
                        length = header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase) ? int.Parse(header.Substring(15).Trim()) : length;
                    }
                    reader.Read(new char[length], 0, length);
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                    client.GetStream().Write(answer, 0, answer.Length);
                    return line;
                }
            });
            Settings.UserData.UseSpecificProxyIsChecked = true;
            Settings.UserData.ProxyServerTxt = IPAddress.Loopback.ToString();
            Settings.UserData.ProxyPortTxt = ((IPEndPoint)proxy.LocalEndpoint).Port.ToString();
            try
            {
                Assert.Equal("ok", Utils.PostToURL("http://backend.invalid/check", "a=1", "text/plain"));
                Assert.Equal("POST http://backend.invalid/check HTTP/1.1", requestLine.Result);
            }
            finally
            {
                Settings.UserData.UseSpecificProxyIsChecked = false;
                proxy.Stop();
            }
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
