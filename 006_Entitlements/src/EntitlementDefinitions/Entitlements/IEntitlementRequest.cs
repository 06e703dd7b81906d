/*
 * Declares the read-write data for an entitlement request: product, application, device, user and
 * locale details. It has no behaviour of its own.
 */
using System;
using System.Collections.Generic;

namespace  talnenia.EntitlementDefinitions.Entitlements
{
    public interface IEntitlementRequest
    {
        /// <summary>
        /// Each element is itself an EntitlementRequest, so one request can carry further nested
        /// requests.
        /// </summary>
        List<EntitlementRequest> ProductRequest { get; set; }
        string SerialNumber { get; set;}
        Guid ECommId { get; set; }
        Guid ProductId { get; set; }
        Guid ApplicationId { get; set; }
        string ProductVersion { get; set; }
        string EmailAddress { get; set; }
        string MACAddress { get; set; }
        Guid RegistrationToken { get; set; }
        string DeviceName { get; set; }
        string LanguageCode { get; set; }
        int SDKProfileId { get; set; }
        string IPAddress { get; set; }
        string TimeZone { get; set; }
        bool IsFirstUse { get; set; }
    }
}
