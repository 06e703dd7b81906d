using System.Collections.Generic;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using SM.InternetSecurity.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using Xunit;

namespace SystemMechanic.Tests.InternetSecurity
{
    [Collection("SMCommon")]
    public class FirewallTests
    {
        private readonly EventAggregator eventAggregator = new EventAggregator();

        public FirewallTests()
        {
            CommonTestFolder.NewEngineFolder();
        }

        private static void Holds(int windowsState, bool domainPolicy, bool thirdPartyOn)
        {
            var firewalls = new List<object>
            {
                new { display_name = "Windows Firewall", state = windowsState, enabled = windowsState == 0, is_windows_fw = true, use_domain_policy = domainPolicy },
            };
            if (thirdPartyOn)
            {
                firewalls.Add(new { display_name = "Other Firewall", state = 0, enabled = true, is_windows_fw = false, use_domain_policy = false });
            }
            ToolManagerClass.SetFoundData((int)ToolEnum.SecurityInfo, JsonConvert.SerializeObject(new { firewall = firewalls }));
        }

        private FirewallViewModel Open(bool monitored)
        {
            Settings.UserData.SMFirewallMonitor = monitored;
            var firewall = new FirewallViewModel(eventAggregator);
            eventAggregator.GetEvent<FirewallReportSelectedEvent>().Publish(0);
            SpinWait.SpinUntil(() => firewall.Txt_DetectedFw_Text != null && !firewall.FirewallScanningControl_Visibility, 10000);
            return firewall;
        }

        [Theory]
        [InlineData(true, 0, false, false, "Enabled")]
        [InlineData(true, 1, false, false, "Disabled")]
        [InlineData(true, 1, true, false, "Domain")]
        [InlineData(true, 1, false, true, "Enabled")]
        [InlineData(false, 0, false, false, "NotMonitored")]
        public void StatusFollowsTheWindowsFirewallWhileMonitored(bool monitored, int windowsState, bool domainPolicy, bool thirdPartyOn, string expected)
        {
            Holds(windowsState, domainPolicy, thirdPartyOn);

            FirewallViewModel firewall = Open(monitored);

            string text = expected == "NotMonitored" ? Resources.Txt_DetectedFwDescription_Text_NotMonitored : Resources.ResourceManager.GetString("Txt_DetectedFw_Text_" + expected);
            Assert.Equal(text, firewall.Txt_DetectedFw_Text);
            Assert.False(firewall.FirewallScanningControl_Visibility);
        }

        [Fact]
        public void ControlButtonTurnsTheWindowsFirewallOffAndOn()
        {
            Holds(0, false, false);
            FirewallViewModel firewall = Open(true);

            firewall.Btn_FW_Control_Command.Execute(null);
            Assert.True(SpinWait.SpinUntil(() => firewall.Txt_DetectedFw_Text == Resources.Txt_DetectedFw_Text_Disabled, 10000));

            firewall.Btn_FW_Control_Command.Execute(null);
            Assert.True(SpinWait.SpinUntil(() => firewall.Txt_DetectedFw_Text == Resources.Txt_DetectedFw_Text_Enabled, 10000));
        }
    }
}
