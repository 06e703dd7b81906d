/*
 * The dashboard's main WPF window. It hosts the product buttons and applies the light or dark
 * theme saved in user settings once the native window exists. It also handles custom edge and
 * corner resizing, title dragging, double-click maximize, and dragging a maximized window back to
 * normal size. Product-selection events from the Prism event aggregator are routed to handlers
 * that check the matching button and set the active product in EntitlementController. The three
 * mouse handlers share the offScreenRestore flag: a press on a maximized window sets it, and the
 * next move or the button release clears it.
 */
namespace SystemMechanic.Dashboard
{
    using talnenia.Common;
    using talnenia.Controller;
    using talnenia.EntitlementDefinitions.Entitlements;
    using talnenia.Infrastructure;
    using talnenia.Resources;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Events;
    using CommonServiceLocator;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel.Composition;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using SMInfrastructure.Resources;
    using SMInfrastructure.Utility;


    [Export]
    public partial class Shell : Window
    {
        #region Construct & Destruct

        /// <summary>
        /// InitializeComponent must run before the named XAML elements (MainWindow, TaskPanelMain)
        /// are touched. Theme and native hook setup wait for SourceInitialized, because the window
        /// handle does not exist yet during construction.
        /// </summary>
        public Shell()
        {
            offScreenRestore = false;
            ScreenHeight = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);
            ScreenWidth = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);

            InitializeComponent();

            CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;
            this.MainWindow.SourceInitialized += new EventHandler(Shell_SourceInitialized);

            SubscribeShellEvents();

            // When running as one of these three standalone components, the task panel is
            // collapsed, so only the component's own view shows.
            if (ApplicationConstants.StandaloneComponent == ApplicationConstants.ComponentType.SystemShield
                || ApplicationConstants.StandaloneComponent == ApplicationConstants.ComponentType.SAR
                || ApplicationConstants.StandaloneComponent == ApplicationConstants.ComponentType.DRIVE_SCRUBBER)
            {
                this.TaskPanelMain.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion

        #region Properties

        [Import]
        public MenuControlViewModel Model { get; set; }

        /// <summary>
        /// MEF's import goes straight into DataContext, so XAML bindings see the view model. The
        /// getter returns null if DataContext is unset or holds another type.
        /// </summary>
        [Import]
        ShellViewModel ViewModel 
        {
            get { return this.DataContext as ShellViewModel; }
            set { this.DataContext = value; }
        }

        #endregion        

        #region Events

        /// <summary>
        /// True only between a left press on a maximized window and the next mouse move or button
        /// release; it tells OnMouseMove to restore and start dragging.
        /// </summary>
        private bool offScreenRestore;
        private int ScreenHeight;
        private int ScreenWidth;

        /// <summary>
        /// Any SelectedTheme value other than the dark theme name, including the light name, falls
        /// back to the standard theme. The window procedure hook can only be added here, once the
        /// HWND exists.
        /// </summary>
        private void Shell_SourceInitialized(object sender, EventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;

            MenuItem menu_item = null;
            if (Settings.UserData.SelectedTheme.Equals(ResourceStrings.STRING_DARK_THEME_NAME))
            {
                SetTheme(ImageFetcherHelper.DARK_THEME_STYLE_URI);
                menu_item = this.DarkTheme;
            }
            else
            {
                SetTheme(ImageFetcherHelper.STANDARD_THEME_STYLE_URI);
                menu_item = this.LightTheme;
            }
            CheckThemeMenuItem(this.ThemeSwitch, menu_item);


            HwndSource.FromHwnd(hwnd).AddHook(
                new HwndSourceHook(NativeMethods.MaximizedSizeFixWindowProc));
        }

        /// <summary>
        /// Each OnSize handler passes the window handle and one edge or corner to
        /// NativeMethods.DragSize to start a native sizing drag. The 'as Window' cast of this never
        /// yields null, so the guard always passes.
        /// </summary>
        private void OnSizeSouth(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.South);
            }
        }

        private void OnSizeNorth(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.North);
            }
        }

        private void OnSizeEast(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.East);
            }
        }

        private void OnSizeWest(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.West);
            }
        }

        /// <summary>
        /// The corner handlers work like the edge handlers; only the SizingAction value differs.
        /// </summary>
        private void OnSizeNorthWest(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.NorthWest);
            }
        }

        private void OnSizeNorthEast(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.NorthEast);
            }
        }

        private void OnSizeSouthEast(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.SouthEast);
            }
        }

        private void OnSizeSouthWest(object sender, MouseButtonEventArgs e)
        {
            var window = this as Window;
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.SouthWest);
            }
        }

        #endregion

        #region Maximize Window     

        /// <summary>
        /// A double-click toggles maximized and normal. A single press on a maximized window does
        /// not drag; it only arms offScreenRestore so the restore happens once the mouse actually
        /// moves. DragMove throws if the left button is no longer down, and the empty catch
        /// swallows that.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount == 2)
                {
                    WindowState = (this.WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
                    return;
                }

                if (this.WindowState == WindowState.Maximized)
                {
                    offScreenRestore = true;
                    return;
                }

                DragMove();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Releasing without moving disarms the pending restore, so a plain click on a maximized
        /// window leaves it maximized.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            offScreenRestore = false;
        }

        /// <summary>
        /// Keeps the cursor at the same relative spot on the restored window. For example, a
        /// maximized width of 1920 with the mouse at X 960 gives 0.5; with a RestoreBounds width of
        /// 1000, targetHorz is 500, so Left becomes cursor X minus 500. The flag is cleared first
        /// so this runs only once per press.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!offScreenRestore) return;

            offScreenRestore = false;
            try
            {
                double percentHorz = e.GetPosition(this).X / ActualWidth;
                double targetHorz = RestoreBounds.Width * percentHorz;

                double percentVert = e.GetPosition(this).Y / ActualHeight;
                double targetVert = RestoreBounds.Height * percentVert;

                // The state is set back to Normal before Left and Top are assigned, so the new
                // position applies to the restored window.
                this.WindowState = System.Windows.WindowState.Normal;

                NATIVE_POINT lMousePosition;
                // GetCursorPos reports device pixels. TransformFromDevice converts them to WPF
                // device-independent units, so they can be compared with Left and Top.
                NativeMethods.GetCursorPos(out lMousePosition);
                Point cursor = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(new Point(lMousePosition.X, lMousePosition.Y));

                this.Left = cursor.X - targetHorz;
                this.Top = cursor.Y - targetVert;
                DragMove();
            }
            catch
            {
            }
        }

        #endregion

        #region Theme and Language

        /// <summary>
        /// Clears every merged dictionary of the application, not just the previous theme, and
        /// leaves only the new theme dictionary. Anything else merged there is lost.
        /// </summary>
        private void SetTheme(string StyleUri)
        {
            Application.Current.Resources.MergedDictionaries.Clear();

            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri(StyleUri, UriKind.RelativeOrAbsolute)
            });
        }

        /// <summary>
        /// A null item leaves the current checks untouched. Every entry in main.Items must be a
        /// MenuItem, because the foreach casts each one. Exactly one entry ends up checked.
        /// </summary>
        private void CheckThemeMenuItem(MenuItem main, MenuItem check_item)
        {
            if (check_item == null)
                return;

            foreach (MenuItem item in main.Items)
                item.IsChecked = (item == check_item) ? true : false;
        }

        /// <summary>
        /// Applies the theme, stores the choice in Settings.UserData so Shell_SourceInitialized
        /// picks it up at the next start, then moves the check mark to the clicked item.
        /// </summary>
        private void DarkTheme_Click(object sender, RoutedEventArgs e)
        {
            SetTheme(ImageFetcherHelper.DARK_THEME_STYLE_URI);
            Settings.UserData.SelectedTheme = ResourceStrings.STRING_DARK_THEME_NAME;
            CheckThemeMenuItem(this.ThemeSwitch, sender as MenuItem);
        }

        /// <summary>
        /// Stores the light theme name; at startup, any value other than the dark name gives the
        /// standard theme anyway.
        /// </summary>
        private void LightTheme_Click(object sender, RoutedEventArgs e)
        {
            SetTheme(ImageFetcherHelper.STANDARD_THEME_STYLE_URI);
            Settings.UserData.SelectedTheme = ResourceStrings.STRING_LIGHT_THEME_NAME;
            CheckThemeMenuItem(this.ThemeSwitch, sender as MenuItem);
        }
        #endregion

        #region Activate

        /// <summary>
        /// Acts only when a view model exists and the product is not activated. Marking the event
        /// handled stops the press from routing further; otherwise it passes through untouched.
        /// </summary>
        private void OnActivatePressed(object sender, MouseButtonEventArgs e)
        {
            if (this.ViewModel != null && this.ViewModel.ProductNotActivated)
            {
                this.ViewModel.ActivateCommand.Execute(null);
                e.Handled = true;
            }
        }

        #endregion

        #region Subscriptions

        /// <summary>
        /// If the aggregator is missing, nothing is subscribed and the buttons never follow
        /// selections raised elsewhere. Several events share one handler: overview, energy booster
        /// and LB real-time all select the SM button and the MAIN product, and both anti-malware
        /// events select SYSTEMSHIELD.
        /// </summary>
        private void SubscribeShellEvents()
        {
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<OverviewSelectedEvent>().Subscribe(OnOverviewSelected);
                eventAggregator.GetEvent<EnergyBoosterSelectedEvent>().Subscribe(OnOverviewSelected);
                eventAggregator.GetEvent<LBRealTimeSelectedEvent>().Subscribe(OnOverviewSelected);
                eventAggregator.GetEvent<PrivacyGuardianDashboardSelectedEvent>().Subscribe(OnPGardianSelected);
                eventAggregator.GetEvent<ByePassSelectedEvent>().Subscribe(OnByePassSelected);
                eventAggregator.GetEvent<MalwareKillerSelectedEvent>().Subscribe(OnMalwareKillerSelected);
                eventAggregator.GetEvent<AntiMalwareProSelectedEvent>().Subscribe(OnSystemShieldSelected);
                eventAggregator.GetEvent<AntiMalwareReportSelectedEvent>().Subscribe(OnSystemShieldSelected);
                eventAggregator.GetEvent<SearchRecoverySelectedEvent>().Subscribe(OnSearchRecoverSelected);
                eventAggregator.GetEvent<DriveScrubberWipeWizardSelectedEvent>().Subscribe(OnDriveScrubberSelected);                               
            }
        }

        /// <summary>
        /// Each selection handler ignores its payload, checks its product button, and sets the
        /// matching entitlement feature as the active product.
        /// </summary>
        private void OnOverviewSelected(object id)
        {
            this.SMButton.IsChecked = true;
            EntitlementController.SetActiveProduct(EntitlementFeatureType.MAIN);
        }

        private void OnPGardianSelected(object id)
        {
            this.PGButton.IsChecked = true;
            EntitlementController.SetActiveProduct(EntitlementFeatureType.PRIVACY);
        }

        private void OnByePassSelected(object id)
        {
            this.BPButton.IsChecked = true;
            EntitlementController.SetActiveProduct(EntitlementFeatureType.BYPASS);
        }

        private void OnMalwareKillerSelected(object id)
        {
            this.MKButton.IsChecked = true;
            EntitlementController.SetActiveProduct(EntitlementFeatureType.MKILLER);
        }

        /// <summary>
        /// Reached from both the AntiMalwarePro and AntiMalwareReport selection events.
        /// </summary>
        private void OnSystemShieldSelected(object id)
        {
            this.SSButton.IsChecked = true;
            EntitlementController.SetActiveProduct(EntitlementFeatureType.SYSTEMSHIELD);
        }

        private void OnSearchRecoverSelected(object id)
        {
            this.SnRButton.IsChecked = true;
            EntitlementController.SetActiveProduct(EntitlementFeatureType.SEARCH_RECOVERY);
        }

        /// <summary>
        /// Reached from the DriveScrubber wipe wizard selection event.
        /// </summary>
        private void OnDriveScrubberSelected(object id)
        {
            this.DSButton.IsChecked = true;
            EntitlementController.SetActiveProduct(EntitlementFeatureType.DRIVESCRUBBER);
        }
        #endregion
    }
}
