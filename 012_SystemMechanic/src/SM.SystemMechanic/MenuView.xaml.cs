/*
 * Shows the menu that highlights whichever feature is selected elsewhere, and pulses a button
 * while an animation is running. The constructor loads the pulse storyboard, attaches it to the
 * global animation start and stop event, and then subscribes the radio buttons to navigation
 * events from the Prism event aggregator. Each navigation handler checks the matching top-level
 * button and, where there is one, a sub-level button. Unchecking the top-level Toolbox or Security
 * button clears every radio button found under its area. MEF shares one instance of the menu and
 * sets its view model as the DataContext.
 */
using System;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using talnenia.Infrastructure;
using SystemMechanic;

////////////////////////////////////////////////////////////////////////////////////////////////////
namespace SM.SystemMechanic
{//////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Interaction logic for MenuControl.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export("MenuControl")]
    [ViewExport(RegionName = "MenuRegion")]
    public partial class MenuControl
    {
        /// <summary>
        /// Storyboard begun and stopped by the global AnimationEvent handler.
        /// </summary>
        public Storyboard sb;

        /*************************************************************************************/
        public MenuControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the "PulseButton" resource is defined in
            // the XAML that call loads; the as-cast yields a Storyboard reference.
            sb = FindResource("PulseButton") as Storyboard;
            // Static event: the handler runs for every raise from any source, starting the pulse
            // when Start is true and stopping it otherwise.
            GlobalUIEvents.AnimationEvent += GlobalUIEvents_AnimationEvent;

            SubscribeMenuEvents();
        }

        /*************************************************************************************/
        void GlobalUIEvents_AnimationEvent(object sender, AnimationEventArgs eventArgs)
        {
            if (eventArgs.Start)
                sb.Begin();
            else
                sb.Stop();
        }

        /*************************************************************************************/
        [Import]
        public MenuControlViewModel Model
        {// get
            // Returns null when the DataContext is not a MenuControlViewModel; the setter, used by
            // the MEF import, makes the model the binding source.
            get { return DataContext as MenuControlViewModel; }
            // set
            set { DataContext = value; }
        }

        /*************************************************************************************/
        void SubscribeMenuEvents()
        {
            ToolboxRadioButton1.Unchecked += OnUncheckToolbox;
            SecurityRadioButton.Unchecked += OnUncheckSecurity;
            // The aggregator is resolved through the service locator; if it returns null, only the
            // two Unchecked handlers are attached.
            var ea = CommonServiceLocator.ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Events.IEventAggregator>();
            if ( ea != null)
            {
                ea.GetEvent<OverviewSelectedEvent>().Subscribe(OnOverviewSelected);
                // Several events share one handler: both anti-malware events select the same
                // buttons, and both energy-booster events select LiveBoost. Every handler ignores
                // its payload.
                ea.GetEvent<AntiMalwareProSelectedEvent>().Subscribe(OnSystemShieldSelected);
                ea.GetEvent<AntiMalwareReportSelectedEvent>().Subscribe(OnSystemShieldSelected);
                ea.GetEvent<SearchRecoverySelectedEvent>().Subscribe(OnSearchRecoverSelected);
                ea.GetEvent<DriveScrubberWipeWizardSelectedEvent>().Subscribe(OnDriveScrubberSelected);
                ea.GetEvent<EnergyBoosterSelectedEvent>().Subscribe(OnLiveBoostSelected);
                ea.GetEvent<LBRealTimeSelectedEvent>().Subscribe(OnLiveBoostSelected);
                ea.GetEvent<FirewallReportSelectedEvent>().Subscribe(OnFirewallSelected);
            }
        }

        /*************************************************************************************/
        void UncheckSubLevelItems(DependencyObject parent)
        {
            // Depth-first walk of the visual tree that does not descend into a RadioButton it
            // finds. For example, Area > StackPanel > [RadioButton A, Border > RadioButton B]
            // unchecks A and B.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject visual = VisualTreeHelper.GetChild(parent, i);
                if (visual == null)
                    continue;
                var r = visual as RadioButton;
                if (r != null)
                    r.IsChecked = false;
                else
                    UncheckSubLevelItems(visual);
            }
        }

        /*************************************************************************************/
        void OnUncheckToolbox(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears the category buttons under ToolboxArea, so no category stays checked after
            // the Toolbox button itself is unchecked.
            UncheckSubLevelItems(ToolboxArea);
        }

        /*************************************************************************************/
        void OnUncheckSecurity(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does the same for the buttons under SecurityArea when Security is unchecked.
            UncheckSubLevelItems(SecurityArea);
        }

        /*************************************************************************************/
        void OnOverviewSelected(object id)
        {
            DashboardRadioButton1.IsChecked = true;
        }

        /*************************************************************************************/
        void OnSystemShieldSelected(object id)
        {
            // Checks the top level first and then its sub-item, so both levels of the menu show
            // the selection.
            SecurityRadioButton.IsChecked = true;
            Antimalware.IsChecked = true;
        }

        /*************************************************************************************/
        void OnSearchRecoverSelected(object id)
        {
            ToolboxRadioButton1.IsChecked = true;
            // Search recovery and drive scrubbing both select Toolbox, but each checks a different
            // category.
            ToolboxCategoryRecover.IsChecked = true;
        }

        /*************************************************************************************/
        void OnDriveScrubberSelected(object id)
        {
            ToolboxRadioButton1.IsChecked = true;
            ToolboxCategoryProtect.IsChecked = true;
        }

        /*************************************************************************************/
        void OnLiveBoostSelected(object id)
        {
            // LiveBoost and Firewall select a single button with no sub-level.
            LiveBoostRadioButton.IsChecked = true;
        }

        /*************************************************************************************/
        void OnFirewallSelected(object id)
        {
            Firewall.IsChecked = true;
        }
    }

    public partial class SmallioloIconControl
    {
        /*************************************************************************************/
        public SmallioloIconControl()
        {
            // Only loads the icon's XAML; the control has no logic of its own.
            InitializeComponent();
        }
    }
}
