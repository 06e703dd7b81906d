using System;
using SMCommon;
using talnenia.Controller;

namespace SM.PrivacyGuardian.ViewModels
{
    /// <summary>
    /// The subscription of one product (by application id) as the dashboard shows it: expiry date and time
    /// remaining, read again from the entitlement on each Update.
    /// </summary>
    public class ServiceExpiryInfo : BindableBase
    {
        private readonly Guid _applicationId;
        private string _expiryDate;
        private string _timeRemaining;

        public ServiceExpiryInfo(Guid applicationId)
        {
            _applicationId = applicationId;
            Update();
        }

        public void Update()
        {
            AboutInfo info = EntitlementController.GetAboutInfo(_applicationId.ToString()) ?? new AboutInfo();
            ExpiryDate = info.ExpiryDate;
            TimeRemaining = info.TimeRemaining;
        }

        public string ExpiryDate
        {
            get { return _expiryDate; }
            set { SetProperty(ref _expiryDate, value, "ExpiryDate"); }
        }

        public string TimeRemaining
        {
            get { return _timeRemaining; }
            set { SetProperty(ref _timeRemaining, value, "TimeRemaining"); }
        }
    }
}
