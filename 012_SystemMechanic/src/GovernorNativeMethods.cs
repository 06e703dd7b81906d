/*
 * Declares the platform-invoke entry points for a native library, GvrMgr.dll, plus two kernel32
 * functions. The static constructor runs before the first call to any of them, and it adds a
 * bitness-specific subfolder of the application base directory to the DLL search path. Because
 * DllImport loads GvrMgr.dll lazily on the first call, that folder is already searched when the
 * library is resolved. The GvrMgr exports cover installing and controlling the governor, reading
 * counters and system metrics, and reading and writing energy-saver and energy-booster settings.
 * Plain bool results and parameters marshal as 4-byte Win32 BOOL values.
 */
using SM.LiveBoost;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace GovernorInterop
{
	/// <summary>
	/// Static holder for the extern declarations; it has no instance members and no wrapper logic.
	/// </summary>
	internal class GovernorNativeMethods
	{
		/// <summary>
		/// Sets the extra folder that later LoadLibrary searches use, replacing any earlier
		/// setting; the static constructor calls it, and its return value is ignored there.
		/// </summary>
		[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetDllDirectory(string lpPathName);

		/// <summary>
		/// The caller supplies the string to fill and its capacity in characters in nMaxCharCount.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool GetGovernorInstalledPath([Out][MarshalAs(UnmanagedType.LPWStr)][In] ref string pwszGovernorPath, uint nMaxCharCount);

		/// <summary>
		/// Takes a CPU package index and a core index within it, and reports through the ref
		/// arguments that core's maximum and current frequency, its current utilization and whether
		/// it is parked.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool RetrieveCPUCountersEx(uint nCPUPackageIndex, uint nCoreIndex, ref uint pnMaxFreq, ref uint pnCurrentFreq, ref uint pnCurrentUtil, ref bool pbParked);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool InstallGovernor(string pwszContainingFolder, bool bCurrentUserOnly);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool UninstallGovernor(bool bClearConfig);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool StartGovernor();

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool StopGovernor();

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool IsGovernorRunning();

		/// <summary>
		/// Fills two caller-allocated string arrays, one for power profiles and one for
		/// energy-booster profiles, so the caller must size them before the call.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void _GetLocalizedProfiles([Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)][In] string[] powerProfiles, [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)][In] string[] ebProfiles);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool IsProBalanceEnabled();

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetProBalanceEnabled(bool bProBalanceEnabled);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetMemMechanicEnabled(bool bEnabled);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool IsMemMechanicEnabled();

		/// <summary>
		/// Lets callers check whether the native counters changed before re-reading the individual
		/// get_GvrCounters values below.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool gvrCounters_HaveCountersUpdated();

		/// <summary>
		/// Each get_GvrCounters accessor writes one 64-bit total through its ref argument and
		/// returns whether the read succeeded.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool get_GvrCounters_ProBalance_TotalRestraints(ref ulong pnTotalRestraints);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool get_GvrCounters_ProBalance_TotalDuration(ref ulong pnTotalDurationMs);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool get_GvrCounters_ProBalance_TotalThreads(ref ulong pnTotalThreads);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool get_GvrCounters_ProBalance_TotalCycles(ref ulong pnTotalCycles);

		/// <summary>
		/// Returns the most recent responsiveness, memory-load and CPU-load sample along with the
		/// FILETIME at which it was taken.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool GetLastSystemMetrics(ref int pnResp, ref int pnMemoryLoad, ref int pnCPULoad, ref FILETIME pft);

		/// <summary>
		/// Looks up the metrics sample for a given FILETIME; unlike GetLastSystemMetrics it returns
		/// an int status rather than a bool.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern int GetSystemMetricsAtFileTime(ref FILETIME pft, ref int pnResp, ref int pnMemoryLoad, ref int pnCPULoad);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool IsEnergySaverEnabled();

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetEnergySaverEnabled(bool bEnabled);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern int GetEnergySaverIdleTimeoutMS();

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern int SetEnergySaverIdleTimeoutMS(int lTimeoutMS);

		/// <summary>
		/// Fills a caller-supplied string buffer; nCCH is that buffer's size in characters.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool GetEnergySaverIdlePowerProfile([In][Out][MarshalAs(UnmanagedType.LPWStr)] string pwszIdlePowerProfile, int nCCH);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetEnergySaverIdlePowerProfile(string pwszIdlePowerProfile);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool IsEnergyBoosterEnabled();

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetEnergyBoosterEnabled(bool bEnabled);

		/// <summary>
		/// Switches to the named energy-booster profile; DisengageEnergyBoosterProfile below is its
		/// counterpart.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool EngageEnergyBoosterProfile(string pwszProfileName);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool DisengageEnergyBoosterProfile();

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool GetCurrentEnergyBoosterProfile([Out][MarshalAs(UnmanagedType.LPWStr)] string pwszProfileName, int nCCH);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool GetCurrentEnergyBoosterProfileDisplayName([Out][MarshalAs(UnmanagedType.LPWStr)][In] string pwszProfileDisplayName, int nCCH);

		/// <summary>
		/// Writes the trigger description into a buffer of nCCH characters and the time that
		/// trigger engaged into pftTriggerTime.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool GetCurrentlyEngagedTriggerEx([Out][MarshalAs(UnmanagedType.LPWStr)][In] string pwszTriggerDesc, int nCCH, ref FILETIME pftTriggerTime);

		/// <summary>
		/// The flag selects stock profiles or user profiles, and the profile data is written as
		/// JSON into a buffer of nCCH characters; the int result is returned unchanged to the
		/// caller.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern int GetEnergyBoosterProfileInfo(bool bGetStockProfilesInsteadOfUserProfiles, [In][Out][MarshalAs(UnmanagedType.LPWStr)] string pwszJSON, int nCCH);

		/// <summary>
		/// Writes the JSON profile data back, using the same stock-versus-user choice as
		/// GetEnergyBoosterProfileInfo.
		/// </summary>
		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetEnergyBoosterProfileInfo(bool bSetStockProfilesInsteadOfUserProfiles, string pwszJSON);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool GetCurrentPowerProfileName([Out][MarshalAs(UnmanagedType.LPWStr)][In] string pwszPowerProfileName, int nCCH);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool IsEnergyBoosterProfileEnabled(string pwszProfileName);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool SetEnergyBoosterProfileEnabled(string pwszProfileName, bool bEnabled);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool get_GvrCounters_MemMech_TotalRuns(ref ulong pnTotalRuns);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool get_GvrCounters_MemMech_TotalMegabytes(ref ulong pnTotalMegabytes);

		[DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern bool get_GvrCounters_MemMech_TotalMegabytesToday(ref ulong pnTotalMegabytesToday);

		/// <summary>
		/// The structure is passed without ref, so results reach the caller only if MEMORYSTATUSEX
		/// is a reference type; the Win32 call also expects its length field set first.
		/// SetLastError lets Marshal.GetLastWin32Error report a failure.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool GlobalMemoryStatusEx([In][Out] MEMORYSTATUSEX buffer);

		/// <summary>
		/// The search-path change has to happen before the first GvrMgr call, and running it in the
		/// type initializer guarantees that.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static GovernorNativeMethods()
		{
			// A 64-bit process cannot load a 32-bit DLL and the reverse, so each bitness gets its
			// own subfolder.
			if (Environment.Is64BitProcess)
			{
				GovernorNativeMethods.SetDllDirectory(AppDomain.CurrentDomain.BaseDirectory + StringProtection.StringTable.Get(36328));
				return;
			}
			GovernorNativeMethods.SetDllDirectory(AppDomain.CurrentDomain.BaseDirectory + StringProtection.StringTable.Get(36338));
		}
	}
}
