/*
 * Entry point of the tray process. With arguments it makes sure it runs elevated, relaunching
 * itself through the "runas" verb if needed, then applies each argument to the protection engine
 * and Security Center state and exits; the tray app switches protection through exactly this path.
 * Without arguments it stops silently when a named mutex shows another instance, otherwise it
 * builds SSTrayApp, creates the tray icon and runs the message loop.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Interop;
using talnenia.Common;
using System.Security.Permissions;

using ExitCode = talnenia.Common.ExitCode;

namespace talnenia.SSTray
{
	public class Program
	{
		// mutex holder - protecting single instancce recursively
		private static Mutex m_mutex = null;

		static bool IsElevated()
		{
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			WindowsPrincipal principal = new WindowsPrincipal(identity);
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}

		[STAThread]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static void Main(string[] args)
		{
			// If starting the elevated copy fails, for example when the elevation prompt is
			// declined, the exception is swallowed and the command line is handled in this
			// unelevated process instead.
			if (args.Length > 0 && !IsElevated())
			{
				try
				{
					ProcessStartInfo proc = new ProcessStartInfo();
					proc.UseShellExecute = true;
					proc.FileName = Process.GetCurrentProcess().MainModule.FileName;
					proc.Verb = "runas";
					proc.Arguments = String.Join(" ", args);
					Process.Start(proc);
					Environment.Exit(0);
				}
				catch (Exception)
				{
				}
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			if (args.Length > 0)
			{
				HandleCommandLine(args);
				// Command-line runs never create a tray icon; they exit with the normal code right
				// after the arguments are processed, whether or not processing succeeded.
				Environment.Exit(ExitCode.Normal);
			}

			if (IsAppRunning())
			{
				// silent exit
				Environment.Exit(ExitCode.Normal);
			}

			SSTrayApp sstrayApp = new SSTrayApp();
			sstrayApp.CreateTrayIcon();
			Application.Run(sstrayApp);
		}

		/// <summary>
		/// Returns true if another instance of the tray app is already running
		/// </summary>
		/// <returns></returns>
		public static bool IsAppRunning()
		{
			Mutex mutex;

			// if it exists, then another copy of this project is running
			if (Mutex.TryOpenExisting(CommonConstants.SSTrayAppGuid, out mutex))
				return true;

			// populate the static mutex holder so it won't get garbage collected
			// until the applicatoin closes on its own
			m_mutex = new Mutex(true, CommonConstants.SSTrayAppGuid);
			return false;
		}

		/// <summary>
		/// Handles a few, simple hardcoded commandline arguments
		/// </summary>
		/// <param name="args"></param>
		#pragma warning disable S1942
		public static void HandleCommandLine(string[] args)
		{
			if (args.Length == 0)
				return;

			// Any exception from engine setup or from a switch is swallowed; UnInitialize runs
			// only once Initialize has succeeded, because the inner try starts after it.
			try
			{
				var system = new vsecapi.CVSEActiveProtectionClass();
				system.Initialize();

				try
				{
					// Arguments are applied in the given order and compared case-sensitively, so
					// "/register /enable" registers and then reports ON, while unknown or
					// differently cased switches are ignored.
					foreach (var s in args)
					{
						if (s.Equals("/register"))
							WSCUtils.Register();

						if (s.Equals("/unregister"))
						{
							system.ScanningMode = vsecapi.tagActiveProtectionScanningMode.Disabled;
							WSCUtils.UnRegister();
						}

						if (s.Equals("/enable"))
						{
							system.ScanningMode = vsecapi.tagActiveProtectionScanningMode.Enabled;
							WSCUtils.UpdateStatus(ProductState.ON, true);
						}
						if (s.Equals("/disable"))
						{
							system.ScanningMode = vsecapi.tagActiveProtectionScanningMode.Disabled;
							WSCUtils.UpdateStatus(ProductState.SHOOZE, true);
						}

						if (s.Equals("/launch"))
							CommonUtil.OpenSMApp(SMCommon.SMConstants.AVDisplaySS);

						if (s.Equals("/updated"))
							WSCUtils.UpdateStatus(WSCUtils.ProductState, true);

						if (s.Equals("/defexpired"))
							WSCUtils.UpdateStatus(WSCUtils.ProductState, false);
					}
				}
				finally
				{
					system.UnInitialize();
				}
			}
			catch (Exception)
			{
			}
		}
		#pragma warning restore  S1942
	}
}
