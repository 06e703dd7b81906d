/*
 * Holds the results of an entitlement exchange in one mutable object: the response message, a
 * product update date kept as text, raw SDK profile bytes and a host URL, all null until set.
 */
namespace talnenia.Controller
{
    using talnenia.EntitlementDefinitions.Entitlements;

    public class EntitlementData
    {
        private EntitlementResponseMessage entitlementResponse = null;
        private string productUpdateDate = null;
        /// <summary>
        /// Arrays are reference types, so SDKProfile hands out and stores this same array, and
        /// changes a caller makes to it show up here.
        /// </summary>
        private byte[] sdkProfile = null;
        private string hostUrl = null;

        public EntitlementResponseMessage EntitlementResponse
        {
            get { return this.entitlementResponse; }
            set { this.entitlementResponse = value; }
        }

        public string ProductUpdateDate
        {
            get { return this.productUpdateDate; }
            set { this.productUpdateDate = value; }
        }

        public byte[] SDKProfile
        {
            get { return this.sdkProfile; }
            set { this.sdkProfile = value; }
        }

        public string HostUrl
        {
            get { return this.hostUrl; }
            set { this.hostUrl = value; }
        }
    }
}
