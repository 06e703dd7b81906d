using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Microsoft.Practices.Prism.Events;
using talnenia.Infrastructure;
using Xunit;
using AppContext = talnenia.Infrastructure.AppContext;

namespace SystemMechanic.Tests.Infrastructure
{
    // Navigation without a main window (WPF does not run here): the views are plain MEF exports.
    public class AppContextTests
    {
        private static readonly List<string> Created = new List<string>();

        [Export]
        public class OptionsViewModel
        {
            public readonly List<object> Loaded = new List<object>();

            [ImportingConstructor]
            public OptionsViewModel(IEventAggregator eventAggregator)
            {
                eventAggregator.GetEvent<OptionsSelectedEvent>().Subscribe(id => Loaded.Add(id));
            }
        }

        [Export("SMOptionsControl")]
        public class OptionsView
        {
            public OptionsView()
            {
                Created.Add("SMOptionsControl");
            }

            [Import]
            public OptionsViewModel ViewModel { get; set; }
        }

        [Export("StartupOptimizerView")]
        public class StartupOptimizerView
        {
            public StartupOptimizerView()
            {
                Created.Add("StartupOptimizerView");
            }
        }

        private readonly EventAggregator eventAggregator = new EventAggregator();
        private readonly CompositionContainer container = new CompositionContainer(new TypeCatalog(typeof(OptionsViewModel), typeof(OptionsView), typeof(StartupOptimizerView)));

        public AppContextTests()
        {
            Created.Clear();
            container.ComposeExportedValue<IEventAggregator>(eventAggregator);
            new AppContext(container);
        }

        [Fact]
        public void TitledOptionsContextCreatesTheOptionsViewBeforeItsViewModelLoads()
        {
            AppContext.DisplayView(new ViewContext("PG Settings", string.Empty, eventAggregator.GetEvent<OptionsSelectedEvent>(), 570), true);

            Assert.Equal(new[] { "SMOptionsControl" }, Created);
            Assert.Equal(new object[] { 570 }, container.GetExportedValue<OptionsViewModel>().Loaded);
            Assert.Equal("PG Settings", AppContext.CurrentView.ViewName);
        }

        [Theory]
        [InlineData("Options", "", typeof(OptionsSelectedEvent), "SMOptionsControl")]
        [InlineData("StartupOptimizerView", "", typeof(OptionsSelectedEvent), "SMOptionsControl")]
        [InlineData("StartupOptimizerView", "", typeof(SafetyNetSelectedEvent), "StartupOptimizerView")]
        [InlineData("SystemMechanicModule", "StartupOptimizerView", null, "StartupOptimizerView")]
        [InlineData("OverviewView", "AntiMalwareProContent", typeof(OverviewSelectedEvent), null)]
        public void ViewIsTheOneItsEventNamesElseItsViewNameElseItsContent(string viewName, string content, Type eventType, string expected)
        {
            ActivateViewEvent viewEvent = eventType == null ? null : (ActivateViewEvent)Activator.CreateInstance(eventType);
            List<object> published = new List<object>();
            if (viewEvent != null)
            {
                viewEvent.Subscribe(id => published.Add(id));
            }

            AppContext.DisplayView(new ViewContext(viewName, content, viewEvent, 3));

            Assert.Equal(expected == null ? new string[0] : new[] { expected }, Created);
            Assert.Equal(viewEvent == null ? new object[0] : new object[] { 3 }, published);
        }

        [Fact]
        public void BackGoesToTheSavedViewWithoutReloadingAndMainControlEndsAFullView()
        {
            ActivateViewEvent overview = eventAggregator.GetEvent<OverviewSelectedEvent>();
            int overviewLoads = 0;
            overview.Subscribe(id => overviewLoads++);
            AppContext.DisplayView(new ViewContext("OverviewView", string.Empty, overview, 0), true);
            AppContext.DisplayView(new ViewContext("StartupOptimizerView", string.Empty, null, 1), true);

            AppContext.DisplayPreviousView();

            Assert.Equal("OverviewView", AppContext.CurrentView.ViewName);
            Assert.Equal(1, overviewLoads);

            AppContext.DisplayFullView("SSQuarantineControl");
            Assert.Equal("SSQuarantineControl", AppContext.CurrentView.ViewName);
            AppContext.ShowMainControl();
            Assert.Equal("OverviewView", AppContext.CurrentView.ViewName);
        }
    }
}
