/*
 * Turns a storage-information result into physical and logical drive lists once the base result
 * parse has run. Both lists are built from the physical_drives and logical_drives members of a
 * JObject. Other raw data leaves them as they were. Unlike the startup items, the base parse sits
 * inside the try, so its exceptions are logged too.
 */
using talnenia.Common;
using Microsoft.Practices.Prism.Logging;
using System;

namespace talnenia.SDKModels
{
    /*********************************************************/
    // Class : StorageInfoToolResult
    /*********************************************************/
    public class StorageInfoToolResult : ToolResultModelBase
    {
        /// <summary>
        /// These public fields stay null until Deserialize succeeds on JObject data.
        /// </summary>
        public PhysicalDriveList PDrives;
        public LogicalDriveList LDrives;

        /*********************************************************/
        // Function :  constructor
		/*********************************************************/
        public StorageInfoToolResult(object RawResult)
            : base(RawResult)
        {
        }

        /*********************************************************/
        // Function : Deserialize
        /*********************************************************/
        public override void Deserialize()
        {
            try
            {
                base.Deserialize();

                if (this.RawData is Newtonsoft.Json.Linq.JObject)
                {
                    // If building PDrives throws, LDrives is not rebuilt and keeps its previous
                    // value.
                    this.PDrives = new PhysicalDriveList(this.RawData.physical_drives);
                    this.LDrives = new LogicalDriveList(this.RawData.logical_drives);
                }
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }
        }
    }
}
