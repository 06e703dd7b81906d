using talnenia.EntitlementDefinitions;
using System;

namespace talnenia.Controller
{
    /// <summary>
    /// Plain data holder. Setters store values as given, with no trimming, format or null checks,
    /// so an unset string reads back as null.
    /// </summary>
    public class ProductInfo
    {
        #region Private Properties
        string _activationKey;
        string _userEmail;
        /// <summary>
        /// License model and state are kept as raw integers. Any number is accepted, and 0 is
        /// returned when never set.
        /// </summary>
        int _licenseModel;
        int _licenseState;
        string _installationID;
        string _productCode;
        #endregion

        #region Public Properties
        /// <summary>
        /// Get or Set Activation Key
        /// </summary>
        public string ActivationKey { get => _activationKey; set => _activationKey = value; }
        /// <summary>
        /// Get or Set User Email
        /// </summary>
        public string UserEmail { get => _userEmail; set => _userEmail = value; }
        /// <summary>
        /// Get or Set License Model
        /// </summary>
        public Int32 LicenseModel { get => _licenseModel; set => _licenseModel = value; }
        /// <summary>
        /// Get or Set License State
        /// </summary>
        public Int32 LicenseState { get => _licenseState; set => _licenseState = value; }
        /// <summary>
        /// Get or Set InstallationID
        /// </summary>
        public string InstallationID { get => _installationID; set => _installationID = value; }
        /// <summary>
        /// Get or Set ProductCode
        /// </summary>
        public string ProductCode { get => _productCode; set => _productCode = value; }
        #endregion
    }
}
