/*
 * Reads Windows performance counters through System.Diagnostics.PerformanceCounter, all opened
 * read-only. InitialiseCPUCounter stores one instance-specific counter for later use.
 * ReadRAMCounter opens six counters in one category and returns three figures: available memory,
 * four counters added together as cachedMem, and usedMem.
 */
using SM.LiveBoost;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace SM.LiveBoost
{
    public class LBUtil
    {
        /// <summary>
        /// Stays null until InitialiseCPUCounter runs.
        /// </summary>
        private PerformanceCounter cpuCounter;

        /// <summary>
        /// Overwritten for each counter read, so after ReadRAMCounter it holds only the last one.
        /// </summary>
        private PerformanceCounter ramCounter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitialiseCPUCounter()
        {
            this.cpuCounter = new PerformanceCounter(StringProtection.StringTable.Get(36348), StringProtection.StringTable.Get(36370), StringProtection.StringTable.Get(36406),
                true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadRAMCounter(ref float availbleMem, ref float cachedMem, ref float usedMem)
        {
            // Each counter is created fresh, so NextValue returns its first sample; rate-based
            // counters return 0 on a first sample.
            this.ramCounter = new PerformanceCounter(StringProtection.StringTable.Get(36422), StringProtection.StringTable.Get(36438), true);
            availbleMem = this.ramCounter.NextValue();
            this.ramCounter = new PerformanceCounter(StringProtection.StringTable.Get(36422), StringProtection.StringTable.Get(36474), true);
            cachedMem = this.ramCounter.NextValue();
            this.ramCounter = new PerformanceCounter(StringProtection.StringTable.Get(36422), StringProtection.StringTable.Get(36510), true);
            // The second through fifth counters are added together, so cachedMem is the total of
            // four readings.
            cachedMem += this.ramCounter.NextValue();
            this.ramCounter = new PerformanceCounter(StringProtection.StringTable.Get(36422), StringProtection.StringTable.Get(36536), true);
            cachedMem += this.ramCounter.NextValue();
            this.ramCounter = new PerformanceCounter(StringProtection.StringTable.Get(36422), StringProtection.StringTable.Get(36570), true);
            cachedMem += this.ramCounter.NextValue();
            this.ramCounter = new PerformanceCounter(StringProtection.StringTable.Get(36422), StringProtection.StringTable.Get(36620), true);
            usedMem = this.ramCounter.NextValue();
        }

    }
}
