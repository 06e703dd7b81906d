using System;
using System.Linq;
using Newtonsoft.Json;
using talnenia.SDK.Interop;
namespace talnenia.SDKModels
{
    public class NetBoosterToolResult : ToolResultModelBase
    {
        public TCPSettings CurrentTCP { get; set; }
        public TCPSettings OriginalTCP { get; set; }
        public TCPSettings RecommendedTCP { get; set; }
        public TCPSettings DefaultTCP { get; set; }
        public bool? HostFileEdited { get; set; }
        public string FasterDNSServerFound { get; set; }
        public string FasterDNSServerPercGain { get; set; }
        public string CurrentDNSServer { get; set; }
        public string OriginalDNSServer { get; set; }
        public bool?    DNSServerRestoreOnReboot { get; set; }
        public bool OptimalTCPConfiguration { get; set; }
        /// <summary>
        /// Ir TCP OT tool - suggest optimal MTU value
        /// </summary>
        public int? OptimalMTUValueFound { get; set; }

        /// <summary>
        /// Instantiate the model and assign the raw data for deserialization
        /// </summary>
        /// <param name="RawResult">Raw results object from Browsing Booster</param>
        /// <param name="parent">Parent object if any</param>
        public NetBoosterToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

        /// <summary>
        /// Check if optimal TCP values were applied
        /// </summary>
        /// <returns>True if TCP values are optimized</returns>
        private bool TCPValuesOptimized()
        {
            var result = true;
            if (this.CurrentTCP == null)
                return false;
            // Only InitialRTO and NaglesAlgorithmState decide the result; other TCPSettings fields
            // are ignored.
            if (this.CurrentTCP.InitialRTO != this.RecommendedTCP.InitialRTO)
                result = false;
            if (this.CurrentTCP.NaglesAlgorithmState != this.RecommendedTCP.NaglesAlgorithmState)
                result = false;
            return result;
        }

        /// <summary>
        /// Stub function - override in child class if the action requires additional deserialization of RawData
        /// </summary>
        public override void Deserialize()
        {
            base.Deserialize();

            // Status results skip parsing entirely and report the TCP configuration as optimal
            // without reading RawData.
            if (Action == ActionEnum.Status)
            {
                OptimalTCPConfiguration = true;
                return;
            }

            // RawData is accessed dynamically; only a JObject payload is parsed, and any other
            // shape leaves every field at its default.
            if (RawData is Newtonsoft.Json.Linq.JObject)
            {

                // Exceptions are swallowed here, so fields assigned before a failure keep their
                // values and later ones stay unset.
                try
                {
                    if (RawData.tcp_parameters != null)
                    {
                        // entire object returned from deserialization
                        this.CurrentTCP = new TCPSettings(RawData.tcp_parameters.current);
                        this.OriginalTCP = new TCPSettings(RawData.tcp_parameters.original);
                        this.RecommendedTCP = new TCPSettings(RawData.tcp_parameters.recommended);
                        // The @ prefix is needed because default is a C# keyword; it reads the
                        // JSON key "default".
                        this.DefaultTCP = new TCPSettings(RawData.tcp_parameters.@default);
                        // find the optimal tcp mtu value found from the tool
                        this.OptimalMTUValueFound = RawData.tcp_parameters.optimal_TCP_MTU_Value_Found;
                    }
                    if (RawData.dns_parameters != null)
                    {

                        this.CurrentDNSServer = RawData.dns_parameters.DNS_Server.current;
                        this.OriginalDNSServer = RawData.dns_parameters.DNS_Server.original;
                        // restore on reboot is now a flag set by tool if user choose a custom dns - actually feature also works with an existing DNS server
                        this.DNSServerRestoreOnReboot = RawData.dns_parameters.DNS_Server_restore_on_reboot;
                    }
                    // Must run after the tcp_parameters block because it compares CurrentTCP with
                    // RecommendedTCP; a missing CurrentTCP gives false.
                    this.OptimalTCPConfiguration = TCPValuesOptimized();
                    this.FasterDNSServerFound = RawData.DNS_Server_Found;
                    this.FasterDNSServerPercGain = RawData.DNS_Server_PercGain;

                    // always set OptimalMTUValueFound to current mtu value if tool doesn't return any value - likely the opt tool has not run
                    if (OptimalMTUValueFound == null)
                    {
                        this.OptimalMTUValueFound = CurrentTCP.MTU_Value;
                    }
                }
                catch { }
            }
        }
    }
}
