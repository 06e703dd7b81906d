/*
 * Request body carrying product, application, ecomm, serial and device details, with
 * ProductRequest holding nested requests of the same type.
 */
using System;
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class EntitlementRequest : IEntitlementRequest
    {
        public EntitlementRequest()
        {
            // The nested list starts empty rather than null, so callers can add to it straight
            // away without a null check.
            ProductRequest = new List<EntitlementRequest>();
        }
        public List<EntitlementRequest> ProductRequest { get; set; }
        public Guid ECommId { get; set; }
        public Guid ProductId { get; set; }
        public Guid ApplicationId { get; set; }
        public string ProductVersion { get; set; }
        public string SerialNumber { get; set; }
        public string EmailAddress { get; set; }
        public string MACAddress { get; set; }
        public Guid RegistrationToken { get; set; }
        public string DeviceName { get; set; }
        public string LanguageCode { get; set; }
        public int SDKProfileId { get; set; }
        public string IPAddress { get; set; }
        public string TimeZone { get; set; }
        public bool IsFirstUse { get; set; }
    }
}
