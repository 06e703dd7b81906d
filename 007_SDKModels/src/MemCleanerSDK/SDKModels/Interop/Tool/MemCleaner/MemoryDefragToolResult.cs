/*
 * Result model for the memory defrag tool: Deserialize runs the base step, then, for JObject
 * payloads only, reads total and available memory, derives memory in use and formats each byte
 * count. An optional recovered amount feeds ItemsRemoved, the memory load percentage goes into
 * ItemsFound, and ItemsCount shows the formatted recovered amount for clean actions.
 */
using System;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class MemoryDefragToolResult : ToolResultModelBase
    {
        public MemoryDefragToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

        public long TotalMemory { get; set; }
        public long MemoryInUse { get; set; }
        public string MemoryInUseFmt { get; set; }
        public string TotalMemoryFmt { get; set; }
        public long AvailableMemory { get; set; }
        public string AvailableMemoryFmt { get; set; }
        public int MemoryLoad { get; set; }
        public long RecoveredMemory { get; set; }
        public string RecoveredMemoryFmt { get; set; }
        public string MemoryLoadFmt => "{0}% free";
        public override string ItemsCount
        {
            get
            {
                // Clean actions show RecoveredMemoryFmt, which stays null when no recovered value
                // was parsed; other actions show the base count as text.
                if (Action == ActionEnum.Clean)
                    return RecoveredMemoryFmt;

                return base.ItemsCount.ToString();
            }
        }

        public override void Deserialize()
        {

            base.Deserialize();

            if (this.RawData is JObject)
            {
                
                this.TotalMemory = RawData.total_memory;
                this.TotalMemoryFmt = Controller.Utils.FormatBytes(this.TotalMemory);

                this.AvailableMemory = RawData.avail_memory;
                this.AvailableMemoryFmt = Controller.Utils.FormatBytes(this.AvailableMemory);

                this.MemoryLoad = RawData.memory_load;

                // For example, 8000 total and 3000 available give 5000 in use.
                this.MemoryInUse = this.TotalMemory - this.AvailableMemory;
                this.MemoryInUseFmt = Controller.Utils.FormatBytes(this.MemoryInUse);
                if (RawData.memory_recovered != null)
                {
                    this.RecoveredMemory = RawData.memory_recovered;
                    long mem_recov = 0;
                    // The text comes from a separate parse of the value's string form, so a value
                    // that fails to parse leaves RecoveredMemoryFmt unset.
                    if (Int64.TryParse(RawData.memory_recovered.ToString(), out mem_recov))
                    {
                        this.RecoveredMemoryFmt = Controller.Utils.FormatBytes(mem_recov);
                    }
                    this.ItemsRemoved = this.RecoveredMemory;
                }


                this.ItemsFound = this.MemoryLoad;
            }

        }
    }
}
