using System;
using SMCommon;
using talnenia.Controller;

namespace SM.PrivacyGuardian.ViewModels
{
    /// <summary>
    /// The subscription of one product (by application id) as the dashboard shows it: the time remaining, read
    /// again from the entitlement on each Update.
    /// </summary>
    public class ServiceExpiryInfo : BindableBase
    {
        private readonly Guid _applicationId;
        private string _timeRemaining;

        public ServiceExpiryInfo(Guid applicationId)
        {
            _applicationId = applicationId;
            Update();
        }

        public void Update()
        {
            TimeRemaining = EntitlementController.GetAboutInfo(_applicationId.ToString())?.TimeRemaining;
        }

        public string TimeRemaining
        {
            get { return _timeRemaining; }
            set { SetProperty(ref _timeRemaining, value, "TimeRemaining"); }
        }
    }
}
