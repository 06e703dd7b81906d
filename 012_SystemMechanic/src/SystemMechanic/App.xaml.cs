/*
 * Acts as the WPF entry point: the constructor publishes the instance and hooks process exit, and
 * OnStartup installs the global exception handlers, shows a splash screen unless in ActiveCare,
 * maps the first two command-line arguments onto the static ApplicationConstants component
 * settings, then runs the Bootstrapper. Every caught or unhandled exception, whether from the
 * dispatcher, the AppDomain, unobserved tasks or bootstrapper startup, goes through
 * HandleException into AppUtils.HandleException, tagged with this class name. Dispose releases the
 * bootstrapper created during startup.
 */
using System.Windows;
using System.Windows.Threading;
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;

using talnenia.Controller;
using talnenia.Common;

using SystemMechanic.Dashboard;

namespace SystemMechanic
{
	/// <summary>Interaction logic for App.xaml</summary>
	public partial class App : Application, IDisposable
	{
		/// <summary>
		/// Set in the constructor so static code can reach this instance as an App; it hides the
		/// inherited Application.Current.
		/// </summary>
		public static App Current { get; private set; }
		/// <summary>
		/// Only created when not in ActiveCare mode, so it stays null otherwise and users of it
		/// need to check before closing it.
		/// </summary>
		public SMSplashScreen SplashScreen { get; private set; }

		/// <summary>
		/// Assigned just before Run in the run methods, so it is non-null even when Run throws; it
		/// stays null only if startup exits before that point.
		/// </summary>
		Bootstrapper mBootStrapper = null;
		/// <summary>
		/// Reset to false when the handlers are installed; while true, dispatcher exceptions are
		/// left for WPF's default processing.
		/// </summary>
		bool mExceptionHandled = false;

		public App()
		{
			Current = this;

			// ProcessExit lets telemetry flush even when the process ends through
			// Environment.Exit, which OnStartup calls on two paths.
			AppDomain.CurrentDomain.ProcessExit += new EventHandler( ProcessExitHandler );
		}

		void Application_Startup( object sender, StartupEventArgs e )
		{
		}


		/// <summary>Handler for AppDomain.ProcessExit event that will allow the telemetry to flush any buffered data
		///	before exiting</summary>
		/// <param name="sender">The instance where the event handler is attached (always null in this case).</param>
		/// <param name="e">Any arguments to the event (null in this case).</param>
		private static void ProcessExitHandler( object sender,EventArgs e )
		{
			try
			{
				// Flush out any remaining telemetry data before exiting...
				TelemetryController.FlushData();
			}
			// We don't want to prevent the process from exiting because there is an unhandled exception,
			//	so all we can really do here is swallow any exception and exit gracefully...
			catch
			{
			}
		}


		/// <summary>
		/// Order matters: the handlers go in first so failures in argument handling and
		/// bootstrapping are reported, ValidateArgs and AppStart run only after the component
		/// globals are set, and the entitlement check follows base.OnStartup.
		/// </summary>
		protected override void OnStartup( StartupEventArgs e )
		{
			string mode = "";
			bool selected = false;

			AddErrorHandlers();
			AppUtils.PrevalidateArgs( e );

			if ( Controller.IsActiveCare != true )
			{
				SplashScreen = new SMSplashScreen();
				SplashScreen.Show();
			}

			if ( e.Args.Length != 0 )
			{
				mode = e.Args[ 0 ];
			}
			// A second argument of "selected", in any case, makes the mode set SelectedComponent
			// instead of StandaloneComponent.
			if ( e.Args.Length > 1 )
			{
				selected = e.Args[ 1 ].Equals( "selected", StringComparison.OrdinalIgnoreCase );
			}

			// Defaults are no standalone component and Dashboard selected, kept when there are no
			// arguments or the mode matches no branch. For example, the clean-memory mode followed
			// by "selected" gives Standalone None and Selected CleanMemory, while that mode alone
			// gives Standalone CleanMemory and Selected Dashboard.
			ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.None;
			ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.Dashboard;
			if ( string.IsNullOrEmpty( mode ) != true )
			{
				if ( mode.Equals( AppConstants.LaunchModes.ActiveCare, StringComparison.CurrentCultureIgnoreCase ) )
				{
					// Relaunches the current executable by process name with PROTECT_PC_ARGS, then
					// ends this instance with code 0, so the rest of startup never runs in this
					// process.
					CommonUtil.ExecuteProcess( System.Diagnostics.Process.GetCurrentProcess().ProcessName, AppConstants.LaunchModes.PROTECT_PC_ARGS, false, 5 );
					Environment.Exit( 0 );
				}
				else if ( mode.Equals( AppConstants.LaunchModes.LAUNCH_MODE_DASHBOARD, StringComparison.CurrentCultureIgnoreCase ) )
				{
					if ( selected ) { ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.Dashboard; }
					else { ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.Dashboard; }
				}
				else if ( mode.Equals( AppConstants.LaunchModes.LAUNCH_MODE_CLEAN_MEMORY, StringComparison.CurrentCultureIgnoreCase ) )
				{
					if ( selected ) { ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.CleanMemory; }
					else { ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.CleanMemory; }
				}
				else if ( mode.Equals( AppConstants.LaunchModes.LAUNCH_MODE_FIX_PC_PROBLEMS, StringComparison.CurrentCultureIgnoreCase ) )
				{
					if ( selected ) { ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.FixPCProblems; }
					else { ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.FixPCProblems; }
				}
				else if ( mode.Equals( AppConstants.LaunchModes.LAUNCH_MODE_PROTECT_PC, StringComparison.CurrentCultureIgnoreCase ) )
				{
					if ( selected ) { ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.ProtectPC; }
					else { ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.ProtectPC; }
				}
				else if ( mode.Equals( AppConstants.LaunchModes.LAUNCH_MODE_SAVE_DISK_SPACE, StringComparison.CurrentCultureIgnoreCase ) )
				{
					if ( selected ) { ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.SaveDiskSpace; }
					else { ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.SaveDiskSpace; }
				}
				else if ( mode.Equals( AppConstants.LaunchModes.LAUNCH_MODE_MAKE_INTERNET_FASTER, StringComparison.CurrentCultureIgnoreCase ) )
				{
					if ( selected ) { ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.MakeInternetFaster; }
					else { ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.MakeInternetFaster; }
				}
				else if ( mode.Equals( AppConstants.LaunchModes.LAUNCH_MODE_TUNE_UP_AND_IMPROVE, StringComparison.CurrentCultureIgnoreCase ) )
				{
					if ( selected ) { ApplicationConstants.SelectedComponent = ApplicationConstants.ComponentType.TuneUpAndImprove; }
					else { ApplicationConstants.StandaloneComponent = ApplicationConstants.ComponentType.TuneUpAndImprove; }
				}
			}

			AppUtils.ValidateArgs( e );
			AppUtils.AppStart();

			base.OnStartup(e);

			//if activecare is selected and Current User doesn't have entitlement to open activecare then exit immediately.
			if ( Controller.IsActiveCare == true && ( EntitlementController.ActiveCare == false ) )
			{
				// Exits before the bootstrapper is created, so mBootStrapper stays null and no
				// main window is shown.
				Environment.Exit( (int) ExitCode.Normal );
			}

			// Any bootstrapper failure is caught and reported inside, so ShutdownMode is still set
			// afterwards.
			RunInReleaseMode();

			// With OnMainWindowClose, closing the main window ends the application even if other
			// windows, such as the splash screen, are still open.
			ShutdownMode = ShutdownMode.OnMainWindowClose;
		}

		/// <summary>
		/// For a ReflectionTypeLoadException, builds one message from each loader exception's text
		/// plus, for missing files, the FusionLog binding trace, with a blank line between entries;
		/// other exceptions get an empty message.
		/// </summary>
		private void RunInDebugMode()
		{
			try
			{
				mBootStrapper = new Bootstrapper();
				mBootStrapper.Run();
			}
			catch ( ReflectionTypeLoadException ex )
			{
				StringBuilder message = new StringBuilder();

				foreach ( Exception exceptionSub in ex.LoaderExceptions )
				{
					message.AppendLine( exceptionSub.Message );
					System.IO.FileNotFoundException fileNotFoundException = exceptionSub as System.IO.FileNotFoundException;
					if ( fileNotFoundException != null )
					{
						if ( string.IsNullOrEmpty( fileNotFoundException.FusionLog ) == false )
						{
							message.AppendLine( "Fusion Log:" );
							message.AppendLine( fileNotFoundException.FusionLog );
						}
					}
					message.AppendLine();
				}

				//Finally, display the message to the user
				AppUtils.HandleException( ex, message.ToString(), this.GetType().Name );
			}
			catch ( Exception x )
			{
				HandleException( x );
			}
		}

		private void RunInReleaseMode()
		{
			try
			{
				mBootStrapper = new Bootstrapper();
				mBootStrapper.Run();
			}
			catch ( Exception x )
			{
				HandleException( x );
			}
		}

		#region Error Handling
		/// <summary>
		/// Covers the UI dispatcher, other threads through the AppDomain, and unobserved tasks, so
		/// each kind of failure reaches HandleException.
		/// </summary>
		private void AddErrorHandlers()
		{
			mExceptionHandled = false;
			DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler( App_DispatcherUnhandledException );
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( AppDomainUnhandledException );
			this.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler( App_DispatcherUnhandledException );

			App.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler( App_DispatcherUnhandledException );
			System.Threading.Tasks.TaskScheduler.UnobservedTaskException += new EventHandler< System.Threading.Tasks.UnobservedTaskExceptionEventArgs >( TaskScheduler_UnobservedTaskException );
		}

		/// <summary>
		/// The class name passed here tells AppUtils where the report came from.
		/// </summary>
		private void HandleException( Exception ex )
		{
			AppUtils.HandleException( ex, "", this.GetType().Name );
		}

		/// <summary>All unhanlded AppDomain exceptions are handled here</summary>
		private void AppDomainUnhandledException( object sender, UnhandledExceptionEventArgs e )
		{
			// ExceptionObject is typed as object, so the as cast yields null when it is not an
			// Exception.
			HandleException( e.ExceptionObject as Exception );
		}

		/// <summary>All unhanlded dispatcher exceptions are handled here</summary>
		private void App_DispatcherUnhandledException( object sender, DispatcherUnhandledExceptionEventArgs e )
		{
			if ( mExceptionHandled )
				return;

			// Marking the exception handled stops WPF's default processing, which would otherwise
			// terminate the application.
			e.Handled = true;
			HandleException( e.Exception );
		}

		/// <summary>All unhanlded unobserved task exceptions are handled here</summary>
		private void TaskScheduler_UnobservedTaskException( object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e )
		{
			HandleException( e.Exception );
		}

		#endregion Error Handling

		/// <summary>
		/// Does nothing when no bootstrapper was created.
		/// </summary>
		public void Dispose()
		{
			if ( mBootStrapper != null )
			{
				// Release the bootstrapper (which will Release all of the modules...)
				mBootStrapper.Dispose();
			}
		}

	}
}
