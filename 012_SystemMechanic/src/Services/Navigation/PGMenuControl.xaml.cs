/*
 * Keeps the Privacy Guardian menu's radio buttons in step with navigation. The constructor loads
 * the XAML, takes the dashboard view model from the service locator as the data context, and then
 * subscribes to five Prism selection events. Each event's handler checks exactly one radio button,
 * so a selection made elsewhere in the application is reflected in the menu. The Shared creation
 * policy means MEF hands out one instance, so these subscriptions are made once for that instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using talnenia.Infrastructure;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;
using SM.PrivacyGuardian.ViewModels;

namespace SM.PrivacyGuardian
{
    [Export("PGMenuControl")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class PGMenuControl : UserControl
    {
        public PGMenuControl()
        {
            InitializeComponent();
            // The model must be set before subscribing, because bindings read it from the data
            // context.
            Model = ServiceLocator.Current.GetInstance<PGDashboardViewModel>();
            SubscribeMenuEvents();
        }

        /// <summary>
        /// MEF may assign this import after the constructor has run, which would replace the data
        /// context set there.
        /// </summary>
        [Import]
        public PGDashboardViewModel Model
        {
            get { return DataContext as PGDashboardViewModel; }
            set { DataContext = value; }
        }

        private void SubscribeMenuEvents()
        {
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // With a null aggregator no subscriptions are made, so these events never move the
            // menu's selection.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<PrivacyGuardianDashboardSelectedEvent>().Subscribe(OnPGDashboardSelected);
                eventAggregator.GetEvent<PrivacyGuardianBrowsersSelectedEvent>().Subscribe(OnPGBrowsersSelected);
                eventAggregator.GetEvent<PrivacyGuardianTracksSelectedEvent>().Subscribe(OnPGTracksSelected);
                eventAggregator.GetEvent<PrivacyGuardianPrivateSearchSelectedEvent>().Subscribe(OnPGPrivateSearchSelected);
                // The Reports event is deliberately routed to the History button.
                eventAggregator.GetEvent<PrivacyGuardianReportsSelectedEvent>().Subscribe(OnPGHistorySelected);
            }
        }

        /// <summary>
        /// The id payload is ignored; which button gets checked depends only on which event fired.
        /// </summary>
        private void OnPGDashboardSelected(object id)
        {
            PGDashboardRadioButton.IsChecked = true;
        }

        private void OnPGBrowsersSelected(object id)
        {
            PGBrowsersRadioButton.IsChecked = true;
        }

        private void OnPGTracksSelected(object id)
        {
            PGMyTracksRadioButton.IsChecked = true;
        }

        private void OnPGPrivateSearchSelected(object id)
        {
            PGPrivateSearchRadioButton1.IsChecked = true;
        }

        private void OnPGHistorySelected(object id)
        {
            PGHistoryRadioButton.IsChecked = true;
        }
    }
}
