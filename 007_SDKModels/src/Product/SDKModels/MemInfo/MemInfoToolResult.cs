/*
 * Turns a raw memory-info result into nullable byte counts, display strings, a load figure and
 * slot and page-file lists. Deserialize runs the base step first. Only when RawData is a JObject
 * does it read the dynamic fields, format each count with Utils.FormatBytes and build the two
 * lists from their raw arrays. Any exception is logged and not rethrown, so properties assigned
 * before the failure keep their values and later ones keep their defaults.
 */
using System;
using talnenia.Common;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using talnenia.SDK.Interop;
using talnenia.Controller;

namespace talnenia.SDKModels
{
    public class MemInfoToolResult : ToolResultModelBase
    {
        #region Properties        
        /// <summary>
        /// Nullable, so an absent or null JSON field can leave the count null instead of zero.
        /// </summary>
        public Int64? PhysicalTotal { get; private set; }
        public Int64? PhysicalFree { get; private set; }
        public Int64? PagefileTotal { get; private set; }
        public Int64? PagefileFree { get; private set; }
        public Int64? VirtualTotal { get; private set; }
        public Int64? VirtualFree { get; private set; }

        public string PhysicalTotalFmt { get; private set; }
        public string PhysicalFreeFmt { get; private set; }
        public string PagefileTotalFmt { get; private set; }
        public string PagefileFreeFmt { get; private set; }
        public string VirtualTotalFmt { get; private set; }
        public string VirtualFreeFmt { get; private set; }
        public int MemoryLoad { get; private set; }
        

        public MemSlotList memSlots;

        public PageFileList pageFiles;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="RawResult"></param>
        public MemInfoToolResult(Object RawResult)
            : base(RawResult, null)
        {
        }
        #endregion

        /// <summary>
        /// Overloaded virtual method that calls module specific deserialization methods
        /// </summary>
        public override void Deserialize()
        {
            base.Deserialize();
            try
            {
                if (RawData is JObject)
                {
                    PhysicalTotal = RawData.physical_total;
                    PhysicalFree = RawData.physical_free;
                    VirtualTotal = RawData.virtual_total;
                    VirtualFree = RawData.virtual_free;
                    // The JSON key read here is pagefile_size, not pagefile_total.
                    PagefileTotal = RawData.pagefile_size;
                    PagefileFree = RawData.pagefile_free;
                    // Reset first so a result whose memory_load is missing, or is an object or
                    // array instead of a plain value, reports 0 instead of failing the int
                    // conversion.
                    MemoryLoad = 0;
                    if (RawData.memory_load is JValue)
                    {
                        MemoryLoad = RawData.memory_load;
                    }
                    PhysicalTotalFmt = talnenia.Controller.Utils.FormatBytes(PhysicalTotal);
                    PhysicalFreeFmt = talnenia.Controller.Utils.FormatBytes(PhysicalFree);
                    PagefileTotalFmt = talnenia.Controller.Utils.FormatBytes(PagefileTotal);
                    PagefileFreeFmt = talnenia.Controller.Utils.FormatBytes(PagefileFree);
                    VirtualTotalFmt = talnenia.Controller.Utils.FormatBytes(VirtualTotal);
                    VirtualFreeFmt = talnenia.Controller.Utils.FormatBytes(VirtualFree);
                    // Both lists get the raw dynamic arrays as they are; a throw here leaves
                    // memSlots or pageFiles null.
                    memSlots = new MemSlotList(RawData.memory_slots);
                    pageFiles = new PageFileList(RawData.page_files);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium, true);
            }
        }
    }
}
