using System;
using System.IO;
using Microsoft.Practices.Prism.Events;
using SM.ByePass.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Infrastructure;
using Xunit;

namespace SystemMechanic.Tests.ByePass
{
    [Collection("SMCommon")]
    public class ByePassTests
    {
        [Fact]
        public void ThePageShowsByePassInstalledOnlyWhenItsChromeExtensionHoldsAFile()
        {
            _ = CommonTestFolder.AppData;
            string data = Path.Combine(Path.GetTempPath(), "bp-tests-" + Guid.NewGuid().ToString("N"));
            string extension = Path.Combine(data, CommonConstants.BP_CHROME_LOCATION, "1.0");
            Directory.CreateDirectory(extension);
            string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);   // LocalApplicationData under Mono
            try
            {
                var eventAggregator = new EventAggregator();
                var page = new ByePassViewModel(eventAggregator);
                File.WriteAllText(Path.Combine(extension, "manifest.json"), "");
                eventAggregator.GetEvent<ByePassSelectedEvent>().Publish(0);
                Assert.False(page.IsChromeInstalled);

                File.WriteAllText(Path.Combine(extension, "manifest.json"), "{}");
                eventAggregator.GetEvent<ByePassSelectedEvent>().Publish(0);
                Assert.True(page.IsChromeInstalled);
                Assert.False(page.IsFireFoxInstalled);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
            }
        }
    }
}
