using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SMCommon;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// Navigation of the application. Shows the MEF-exported views in the regions of the main window (the
    /// ContentControls named ClassicRegion, MenuRegion, WorkspaceRegion, MainRegion...), keeps the views to go back
    /// to, and publishes the event of the displayed view context once its view exists.
    /// The program's start creates one instance over its MEF container and exports it, then hands over the main
    /// window with SetHost. The view models call the static members.
    /// </summary>
    public class AppContext
    {
        #region Constants

        /// <summary>region where DisplayView shows the screens</summary>
        public const string MainRegion = "MainRegion";

        /// <summary>region of the main control, which the full views replace</summary>
        public const string WorkspaceRegion = "WorkspaceRegion";

        #endregion

        #region Fields

        /// <summary>
        /// The callers name views inconsistently (titles, module names, names nothing exports): the event of the
        /// view context says which view it is.
        /// </summary>
        private static readonly Dictionary<Type, string> m_EventViews = new Dictionary<Type, string>
        {
            { typeof(ActiveCareSelectedEvent), SMConstants.ActiveCareViewName },
            { typeof(AntiMalwareProSelectedEvent), SMConstants.AntiMalwareProViewName },
            { typeof(AntiMalwareReportSelectedEvent), SMConstants.AntiMalwareReportViewName },
            { typeof(ByePassSelectedEvent), SMConstants.ByePassViewName },
            { typeof(DriveScrubberWipeWizardSelectedEvent), SMConstants.DriveScrubberWipeWizardViewName },
            { typeof(LBRealTimeSelectedEvent), SMConstants.LBRealTimeViewName },
            { typeof(MalwareKillerScanSelectedEvent), SMConstants.MalwareKillerScanViewName },
            { typeof(MalwareKillerSelectedEvent), SMConstants.MalwareKillerViewName },
            { typeof(MemoryMechanicSelectedEvent), "WizardParentControl" },
            { typeof(OptionsSelectedEvent), SMConstants.SMOptionsViewName },
            { typeof(OverviewSelectedEvent), "OverviewView" },
            { typeof(PrivacyGuardianBrowsersSelectedEvent), "PrivacyGuardianBrowsersView" },
            { typeof(PrivacyGuardianDashboardSelectedEvent), SMConstants.PrivacyGuardianDashboardViewName },
            { typeof(PrivacyGuardianPrivateSearchSelectedEvent), "PrivacyGuardianPrivateSearchView" },
            { typeof(PrivacyGuardianReportsSelectedEvent), "PrivacyGuardianReportsView" },
            { typeof(PrivacyGuardianTracksSelectedEvent), "PrivacyGuardianTracksView" },
            { typeof(PrivacyShieldSelectedEvent), SMConstants.PrivacyShieldViewName },
            { typeof(ProgramAcceleratorSelectedEvent), SMConstants.ProgramAcceleratorViewName },
            { typeof(SafetyNetSelectedEvent), SMConstants.SafetyNetViewName },
            { typeof(SearchRecoverySelectedEvent), SMConstants.SearchRecoverViewName },
            { typeof(StartupOptimizerSelectedEvent), SMConstants.StartupOptimizerViewName },
            { typeof(SystemShieldUpdateEvent), SMConstants.AntiMalwareProViewName },
        };

        private static readonly SharedContext m_SharedContext = new SharedContext();
        private static readonly Dictionary<string, object> m_RegionViews = new Dictionary<string, object>();
        private static readonly Stack<DisplayedView> m_BackStack = new Stack<DisplayedView>();
        private static CompositionContainer m_Container;
        private static DependencyObject m_Host;
        private static DisplayedView m_Current;
        private static DisplayedView m_MainView;

        #endregion

        #region Construct

        /// <summary>
        /// The navigation over the program's MEF container (the views are its exports, by contract name).
        /// </summary>
        public AppContext(CompositionContainer container)
        {
            m_Container = container;
            m_Host = null;
            m_RegionViews.Clear();
            m_BackStack.Clear();
            m_Current = null;
            m_MainView = null;
        }

        /// <summary>
        /// Hands over the main window: each of its regions gets the first view exported for it with
        /// [ViewExport(RegionName=...)], also the regions those views hold.
        /// </summary>
        public void SetHost(Window host)
        {
            m_Host = host;
            FillRegions();
        }

        #endregion

        #region Properties

        public static SharedContext SharedContext
        {
            get { return m_SharedContext; }
        }

        /// <summary>
        /// The view context displayed last (null before the first one).
        /// </summary>
        public static ViewContext CurrentView
        {
            get { return m_Current == null ? null : m_Current.Context; }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Shows the view in the region named by the context's content, else in MainRegion, then publishes the
        /// context's event with its payload.
        /// </summary>
        public static void DisplayView(ViewContext viewContext, bool saveForNavigatingBack = false)
        {
            Navigate(viewContext, false, saveForNavigatingBack);
        }

        /// <summary>
        /// Shows the view instead of the main control (in WorkspaceRegion), then publishes the context's event.
        /// </summary>
        public static void DisplayFullView(ViewContext viewContext, bool saveForNavigatingBack = false)
        {
            Navigate(viewContext, true, saveForNavigatingBack);
        }

        public static void DisplayFullView(string viewName, bool saveForNavigatingBack = false)
        {
            Navigate(new ViewContext(viewName, string.Empty, null, 0), true, saveForNavigatingBack);
        }

        /// <summary>
        /// Goes back to the view displayed before the last one saved for navigating back; its event is not
        /// published again. With nothing saved, shows the main control.
        /// </summary>
        public static void DisplayPreviousView()
        {
            if (m_Host != null && !m_Host.CheckAccess())
            {
                InvokeOnHost(DisplayPreviousView);
                return;
            }

            if (m_BackStack.Count == 0)
            {
                ShowMainControl();
                return;
            }
            Show(m_BackStack.Pop());
        }

        /// <summary>
        /// Puts the main control back in place of a full view.
        /// </summary>
        public static void ShowMainControl()
        {
            if (m_Host != null && !m_Host.CheckAccess())
            {
                InvokeOnHost(ShowMainControl);
                return;
            }

            if (m_Host != null)
            {
                ShowWorkspace();
            }
            m_Current = m_MainView;
        }

        private static void Navigate(ViewContext viewContext, bool isFullView, bool saveForNavigatingBack)
        {
            if (m_Host != null && !m_Host.CheckAccess())
            {
                InvokeOnHost(() => Navigate(viewContext, isFullView, saveForNavigatingBack));
                return;
            }

            DisplayedView displayed = new DisplayedView { Context = viewContext, View = GetView(viewContext), IsFullView = isFullView };
            if (saveForNavigatingBack && m_Current != null)
            {
                m_BackStack.Push(m_Current);
            }
            Show(displayed);

            // the view exists now, and so does the view model it imports: the view model loads its data on the event
            if (viewContext.Event != null)
            {
                viewContext.Event.Publish(viewContext.Payload);
            }
        }

        private static void Show(DisplayedView displayed)
        {
            if (m_Host != null)
            {
                ShowInRegion(displayed);
                // the regions the view holds (PG_Settings in the options view)
                FillRegions();
            }
            m_Current = displayed;
            if (!displayed.IsFullView)
            {
                m_MainView = displayed;
            }
        }

        #endregion

        #region Views

        /// <summary>
        /// The exported view for the context: the one its event names, else the one exported under its view name,
        /// else under its content. Null when nothing is exported under those names.
        /// </summary>
        private static object GetView(ViewContext viewContext)
        {
            string viewName;
            if (viewContext.Event == null || !m_EventViews.TryGetValue(viewContext.Event.GetType(), out viewName) || !IsExported(viewName))
            {
                viewName = IsExported(viewContext.ViewName) ? viewContext.ViewName : viewContext.Content;
            }
            return IsExported(viewName) ? m_Container.GetExports<object>(viewName).First().Value : null;
        }

        private static bool IsExported(string viewName)
        {
            return m_Container != null && !string.IsNullOrEmpty(viewName) && m_Container.GetExports<object>(viewName).Any();
        }

        #endregion

        #region Regions

        private static void FillRegions()
        {
            List<Lazy<object, IViewRegionRegistration>> pending = m_Container.GetExports<object, IViewRegionRegistration>().ToList();
            bool placed = true;
            while (placed)
            {
                placed = false;
                foreach (Lazy<object, IViewRegionRegistration> export in pending.ToArray())
                {
                    ContentControl region = FindRegion(m_Host, export.Metadata.RegionName);
                    if (region == null)
                    {
                        continue;
                    }
                    pending.Remove(export);
                    if (region.Content == null)
                    {
                        region.Content = export.Value;
                        m_RegionViews[export.Metadata.RegionName] = export.Value;
                        placed = true;
                    }
                }
            }
        }

        private static void ShowInRegion(DisplayedView displayed)
        {
            ContentControl region;
            if (displayed.IsFullView)
            {
                region = FindRegion(m_Host, WorkspaceRegion) ?? FindRegion(m_Host, MainRegion);
            }
            else
            {
                ShowWorkspace();
                region = FindRegion(m_Host, displayed.Context.Content) ?? FindRegion(m_Host, MainRegion) ?? FindRegion(m_Host, WorkspaceRegion);
            }
            if (region == null)
            {
                return;
            }

            FrameworkElement element = displayed.View as FrameworkElement;
            ContentControl owner = element == null ? null : element.Parent as ContentControl;
            if (owner != null && owner != region)
            {
                owner.Content = null;
            }
            region.Content = displayed.View;
        }

        private static void ShowWorkspace()
        {
            object mainControl;
            ContentControl workspace = FindRegion(m_Host, WorkspaceRegion);
            if (workspace != null && m_RegionViews.TryGetValue(WorkspaceRegion, out mainControl) && workspace.Content != mainControl)
            {
                workspace.Content = mainControl;
            }
        }

        /// <summary>
        /// The ContentControl of that name in the logical tree under the element, views placed in regions included.
        /// </summary>
        private static ContentControl FindRegion(DependencyObject parent, string regionName)
        {
            if (string.IsNullOrEmpty(regionName))
            {
                return null;
            }
            ContentControl region = parent as ContentControl;
            if (region != null && region.Name == regionName)
            {
                return region;
            }
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject element = child as DependencyObject;
                region = element == null ? null : FindRegion(element, regionName);
                if (region != null)
                {
                    return region;
                }
            }
            return null;
        }

        private static void InvokeOnHost(Action action)
        {
            m_Host.Dispatcher.Invoke(action);
        }

        #endregion

        private class DisplayedView
        {
            public ViewContext Context;
            public object View;
            public bool IsFullView;
        }
    }
}
