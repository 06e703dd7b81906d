/*
 * Reads a startup service entry from JSON after the base file-item parse, filling start type,
 * service name, delay and running state. It also shows the delay option and hides the
 * blocked-unmanageable marker. Nothing changes unless the raw data is a JObject, and any failure
 * inside the parse is logged at low priority rather than thrown.
 */
using talnenia.Common;
using Microsoft.Practices.Prism.Logging;
using System;

namespace talnenia.SDKModels
{
    /*********************************************************/
    // Class : StartupServiceItem
    /*********************************************************/
    public class StartupServiceItem : StartupFileItem
    {
        public int StartType { get; private set; }
        public string ServiceName { get; private set; }
        public bool Delayed { get; set; }
        /*********************************************************/
        // Function : constructor
        /*********************************************************/
        public StartupServiceItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }
        /*********************************************************/
        // Function : Deserialize
        /*********************************************************/
        public override void Deserialize()
        {
            // This call sits outside the try, so an exception from the base parse reaches the
            // caller instead of the log.
            base.Deserialize();
            try
            {
                if (this.RawData is Newtonsoft.Json.Linq.JObject)
                {
                    this.DELAYRadioButtonVisibility = true;
                    this.BlockedUnmanageableItemVisibility = false;
                    this.StartType = (int)this.RawData.start_type;
                    this.ServiceName = (string)this.RawData.service_name;
                    // Only a scalar delayed token reaches the bool cast. A delayed service gets
                    // Enabled cleared to null, overriding any earlier value, and Delayed is only
                    // ever set true here, never reset.
                    if (this.RawData.delayed is Newtonsoft.Json.Linq.JValue &&
                        (bool)this.RawData.delayed)
                    {
                        this.Delayed = true;
                        this.Enabled = null;
                    }
                    var Status = (int)this.RawData.status;
                    // IsRunning is reset first, so any status other than SERVICE_RUNNING leaves it
                    // false instead of keeping a prior value.
                    this.IsRunning = false;
                    if (Status == SDK.Interop.Constants.SERVICE_RUNNING)
                    {
                        this.IsRunning = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
            }
        }
    }
}
