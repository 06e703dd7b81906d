using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;

using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using SMCommon;

using SystemMechanic.Dashboard;

namespace SystemMechanic
{
	/// <summary>Starts the program's user interface: composes the program's parts (MEF), creates the Shell, places the
	///	views in its regions and shows the first screen.</summary>
	public class Bootstrapper : IDisposable
	{
		AggregateCatalog mCatalog = null;
		CompositionContainer mContainer = null;

		public void Run()
		{
			// The parts: the program's own and those of the libraries that export views
			mCatalog = new AggregateCatalog();
			mCatalog.Catalogs.Add( new AssemblyCatalog( typeof( Bootstrapper ).Assembly ) );
			mCatalog.Catalogs.Add( new AssemblyCatalog( typeof( AppContext ).Assembly ) );
			mCatalog.Catalogs.Add( new AssemblyCatalog( typeof( SM.SystemShield.SystemShieldModule ).Assembly ) );
			mContainer = new CompositionContainer( mCatalog );

			IEventAggregator eventAggregator = new EventAggregator();
			AppContext appContext = new AppContext( mContainer );

			CompositionBatch batch = new CompositionBatch();
			batch.AddExportedValue< IEventAggregator >( eventAggregator );
			batch.AddExportedValue< ILoggerFacade >( new LoggerAdapter() );
			batch.AddExportedValue< AppContext >( appContext );
			mContainer.Compose( batch );

			// A licence change (activation, expiry) refreshes the screens that show the product state
			EntitlementController.EntitlementUpdated += () => Application.Current.Dispatcher.BeginInvoke( new Action( () => eventAggregator.GetEvent< EntitlementUpdatedEvent >().Publish( 0 ) ) );

			// The Shell and the menu ask the locator for the event aggregator while they are composed
			ServiceLocator.SetLocatorProvider( () => new MefServiceLocator( mContainer ) );

			foreach ( IModule module in mContainer.GetExportedValues< IModule >() )
			{
				module.Initialize();
			}

			Shell shell = mContainer.GetExportedValue< Shell >();
			appContext.SetHost( shell );

			if ( Controller.IsActiveCare )
			{
				// ActiveCare run: its window instead of the Shell
				eventAggregator.GetEvent< ActiveCareSchedulerEvent >().Publish( 0 );
				return;
			}

			Application.Current.MainWindow = shell;
			shell.Show();
			if ( App.Current.SplashScreen != null )
			{
				App.Current.SplashScreen.Close();
			}

			DisplayFirstView( eventAggregator );
		}

		/// <summary>The overview, then the screen of the component the program was started for (launch mode)</summary>
		private void DisplayFirstView( IEventAggregator eventAggregator )
		{
			AppContext.DisplayView( new ViewContext( SMConstants.SMDashboardViewName, "", eventAggregator.GetEvent< OverviewSelectedEvent >(), 0 ) );

			ApplicationConstants.ComponentType component = ApplicationConstants.StandaloneComponent;
			if ( component == ApplicationConstants.ComponentType.None )
			{
				component = ApplicationConstants.SelectedComponent;
			}

			switch ( component )
			{
				case ApplicationConstants.ComponentType.CleanMemory:
					AppContext.DisplayView( new ViewContext( SMConstants.MemoryMechanicViewName, "", eventAggregator.GetEvent< MemoryMechanicSelectedEvent >(), 1 ), true );
					break;
				case ApplicationConstants.ComponentType.ProtectPC:
					AppContext.DisplayView( new ViewContext( SMConstants.ActiveCareViewName, "", eventAggregator.GetEvent< ActiveCareSelectedEvent >(), 4 ), true );
					break;
				case ApplicationConstants.ComponentType.SaveDiskSpace:
					eventAggregator.GetEvent< WizardSelectedEvent >().Publish( (int) ToolEnum.WindowsCleaner );
					break;
				case ApplicationConstants.ComponentType.MakeInternetFaster:
					eventAggregator.GetEvent< WizardSelectedEvent >().Publish( (int) ToolEnum.NetBooster );
					break;
				case ApplicationConstants.ComponentType.TuneUpAndImprove:
					AppContext.DisplayView( new ViewContext( SMConstants.StartupOptimizerViewName, "", eventAggregator.GetEvent< StartupOptimizerSelectedEvent >(), 1 ), true );
					break;
			}
		}

		public void Dispose()
		{
			// Releases the shared parts (view models holding threads, pipes...)
			if ( mContainer != null )
			{
				mContainer.Dispose();
				mContainer = null;
			}
			if ( mCatalog != null )
			{
				mCatalog.Dispose();
				mCatalog = null;
			}
		}

		/// <summary>The service locator over the program's MEF container</summary>
		private class MefServiceLocator : ServiceLocatorImplBase
		{
			readonly CompositionContainer mContainer;

			public MefServiceLocator( CompositionContainer container )
			{
				mContainer = container;
			}

			protected override object DoGetInstance( Type serviceType, string key )
			{
				string contract = string.IsNullOrEmpty( key ) ? AttributedModelServices.GetContractName( serviceType ) : key;
				Lazy< object, object > export = mContainer.GetExports( serviceType, null, contract ).FirstOrDefault();
				if ( export == null )
				{
					throw new ActivationException( contract );
				}
				return export.Value;
			}

			protected override IEnumerable< object > DoGetAllInstances( Type serviceType )
			{
				return mContainer.GetExports( serviceType, null, null ).Select( e => e.Value );
			}
		}
	}
}
