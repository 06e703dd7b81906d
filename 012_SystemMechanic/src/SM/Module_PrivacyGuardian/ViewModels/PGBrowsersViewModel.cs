/*
 * Tracks which browsers Privacy Guardian can protect and whether protection is on for each,
 * exposing both as bindable flags. The constructor subscribes to
 * PrivacyGuardianBrowsersSelectedEvent. Each event starts a background task that clears the
 * Available flags, then refills them and the Enabled flags from PGEngine.Instance.BrowsersDetails.
 * The Enabled setters pass any real change to PGEngine.Instance.TurnBrowserProtection before
 * notifying bindings, so the same setter serves user toggles and refreshes from the engine.
 */
namespace SM.PrivacyGuardian.ViewModels
{
    #region NameSpaces

    using talnenia.Common;
    using talnenia.Infrastructure;
    using talnenia.SDKModels;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Logging;
    using SMCommon;
    using System;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;

    #endregion NameSpaces

    /// <summary>
    /// Shared creation gives every importer the same instance, so the constructor's subscription is
    /// made once for that instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(PGBrowsersViewModel))]
    public class PGBrowsersViewModel : BindableBase
    {
        private IEventAggregator _eventAggregator = null;
        private bool _chromeAvailable;
        private bool _fireFoxAvailable;
        private bool _internetExplorerAvailable;
        private bool _edgeAvailable;
        private bool _operaAvailable;
        /// <summary>
        /// Cached protection states, written only through the Enabled setters, which compare
        /// against them to decide whether to call the engine.
        /// </summary>
        private bool _chromeEnabled;
        private bool _fireFoxEnabled;
        private bool _internetExplorerEnabled;
        private bool _edgeEnabled;
        private bool _operaEnabled;

        #region Constructor

        /// <summary>
        /// MEF supplies the event aggregator, and every browsers-selected event is routed to
        /// OnViewLoadedEvent.
        /// </summary>
        [ImportingConstructor]
        public PGBrowsersViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<PrivacyGuardianBrowsersSelectedEvent>().Subscribe(OnViewLoadedEvent);
        }

        #endregion

        #region - Public Properties -

        public bool ChromeAvailable { get => _chromeAvailable; set => SetProperty(ref _chromeAvailable, value); }
        public bool FireFoxAvailable { get => _fireFoxAvailable; set => SetProperty(ref _fireFoxAvailable, value); }
        public bool InternetExplorerAvailable { get => _internetExplorerAvailable; set => SetProperty(ref _internetExplorerAvailable, value); }
        public bool EdgeAvailable { get => _edgeAvailable; set => SetProperty(ref _edgeAvailable, value); }
        public bool OperaAvailable { get => _operaAvailable; set => SetProperty(ref _operaAvailable, value); }
        public bool ChromeEnabled
        {
            get => _chromeEnabled;
            set
            {
                // An unchanged value makes no engine call. For example, if a refresh finds Chrome
                // enabled while the field is already true, nothing happens; if the field is false,
                // TurnBrowserProtection(ChromeBrowser, true) runs before true is stored.
                if (value != _chromeEnabled)
                {
                    // The engine is called first; if it throws, SetProperty is skipped and the
                    // field keeps its old value.
                    PGEngine.Instance.TurnBrowserProtection(PrivacyCore.Models.Enum.Browsers.ChromeBrowser, value);
                    SetProperty(ref _chromeEnabled, value);
                }
            }
        }
        /// <summary>
        /// Same guard-then-engine-then-store pattern as ChromeEnabled.
        /// </summary>
        public bool FireFoxEnabled
        {
            get => _fireFoxEnabled;
            set
            {
                if (value != _fireFoxEnabled)
                {
                    PGEngine.Instance.TurnBrowserProtection(PrivacyCore.Models.Enum.Browsers.FireFoxBrowser, value);
                    SetProperty(ref _fireFoxEnabled, value);
                }
            }
        }
        public bool InternetExplorerEnabled
        {
            get => _internetExplorerEnabled;
            set
            {
                if (value != _internetExplorerEnabled)
                {
                    PGEngine.Instance.TurnBrowserProtection(PrivacyCore.Models.Enum.Browsers.InternetExplorerBrowser, value);
                    SetProperty(ref _internetExplorerEnabled, value);
                }
            }
        }
        public bool EdgeEnabled
        {
            get => _edgeEnabled;
            set
            {
                if (value != _edgeEnabled)
                {
                    PGEngine.Instance.TurnBrowserProtection(PrivacyCore.Models.Enum.Browsers.EdgeBrowser, value);
                    SetProperty(ref _edgeEnabled, value);
                }
            }
        }
        public bool OperaEnabled
        {
            get => _operaEnabled;
            set
            {
                if (value != _operaEnabled)
                {
                    PGEngine.Instance.TurnBrowserProtection(PrivacyCore.Models.Enum.Browsers.OperaBrowser, value);
                    SetProperty(ref _operaEnabled, value);
                }
            }
        }
        #endregion

        /// <summary>
        /// The payload is ignored; any event triggers a full refresh.
        /// </summary>
        private void OnViewLoadedEvent(object pageId)
        {
            try
            {
                GetBrowsersDetailsThread();
            }
            catch (Exception oException)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), oException, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Control returns to the event handler at the await, so the publisher is not blocked;
        /// exceptions from GetBrowsersDetails are rethrown at the await and logged here.
        /// </summary>
        private async void GetBrowsersDetailsThread()
        {
            try
            {
                await Task.Run(() => GetBrowsersDetails());
            }
            catch (Exception oException)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), oException, Category.Exception, Priority.Low, true);
            }
        }

        private void GetBrowsersDetails()
        {
            // Available flags are cleared first so a browser absent from the engine's list shows
            // as unavailable; the Enabled flags are not reset and keep their last value.
            ChromeAvailable = false;
            FireFoxAvailable = false;
            InternetExplorerAvailable = false;
            EdgeAvailable = false;
            OperaAvailable = false;

            var oBrowsersDetails = PGEngine.Instance.BrowsersDetails;
            foreach (var browserDetail in oBrowsersDetails)
            {
                // Enabled is assigned through its setter, so a state that differs from the cached
                // one is also passed to TurnBrowserProtection. Browsers without a case are
                // ignored, and if a browser appears twice the last entry wins.
                switch (browserDetail.Browser)
                {
                    case PrivacyCore.Models.Enum.Browsers.ChromeBrowser:
                        ChromeEnabled = browserDetail.IsProtectionEnabled;
                        ChromeAvailable = true;
                        break;
                    case PrivacyCore.Models.Enum.Browsers.InternetExplorerBrowser:
                        InternetExplorerEnabled = browserDetail.IsProtectionEnabled;
                        InternetExplorerAvailable = true;
                        break;
                    case PrivacyCore.Models.Enum.Browsers.FireFoxBrowser:
                        FireFoxEnabled = browserDetail.IsProtectionEnabled;
                        FireFoxAvailable = true;
                        break;
                    case PrivacyCore.Models.Enum.Browsers.OperaBrowser:
                        OperaEnabled = browserDetail.IsProtectionEnabled;
                        OperaAvailable = true;
                        break;
                    case PrivacyCore.Models.Enum.Browsers.EdgeBrowser:
                        EdgeEnabled = browserDetail.IsProtectionEnabled;
                        EdgeAvailable = true;
                        break;
                }
            }
        }
    }
}
