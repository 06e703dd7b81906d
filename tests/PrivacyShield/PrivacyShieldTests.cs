using System;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using SM.Tools.Wizards.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.PrivacyShield
{
    [Collection("SMCommon")]
    public class PrivacyShieldTests
    {
        private static void WaitUntil(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void TheFourSettingsAreReadFromTheToolAndChangedThroughIt()
        {
            CommonTestFolder.NewEngineFolder();
            ToolManagerClass.SetFoundData((int)ToolEnum.PrivacyShield, JsonConvert.SerializeObject(new
            {
                location_enabled = true, feedback_enabled = false, telemetry_enabled = true, smartscreen_status = "Off"
            }));
            var eventAggregator = new EventAggregator();
            var privacyShield = new PrivacyShieldViewModel(null, eventAggregator);

            eventAggregator.GetEvent<PrivacyShieldSelectedEvent>().Publish(1);
            WaitUntil(() => privacyShield.TxtHeaderToolName != null);

            Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { privacyShield.LocationServicesIdx, privacyShield.FeedbackIdx, privacyShield.TelemetryIdx, privacyShield.SmartScreenIdx });

            privacyShield.LocationServicesIdx = 1;
            WaitUntil(() => ((PrivacyShieldToolResult)new PrivacyShieldTool().Analyze(false)).location_enabled == false);
            privacyShield.SmartScreenIdx = 2;
            WaitUntil(() => ((PrivacyShieldToolResult)new PrivacyShieldTool().Analyze(false)).smartscreen_status == 2);

            var result = (PrivacyShieldToolResult)new PrivacyShieldTool().Analyze(false);
            Assert.False(result.location_enabled);
            Assert.False(result.feedback_enabled);
            Assert.True(result.telemetry_enabled);
            Assert.Equal((int)SmartScreenEnum.RequireAdmin, result.smartscreen_status);
        }
    }
}
