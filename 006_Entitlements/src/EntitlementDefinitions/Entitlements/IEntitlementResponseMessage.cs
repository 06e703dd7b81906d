/*
 * Declares the read-write data for an entitlement response message: product and application
 * details, expiration date, serial number validity and a list of entitlement values. It has no
 * behaviour of its own.
 */
using System;
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public interface IEntitlementResponseMessage
    {
        /// <summary>
        /// Each element is itself an EntitlementResponseMessage, so one response can carry further
        /// nested responses alongside its own fields.
        /// </summary>
        List<EntitlementResponseMessage> ProductResponse { get; set; }
        List<EntitlementValue> Entitlements { get; set; }
        Guid ProductId { get; set; }
        Guid ApplicationId { get; set; }
        Guid ECommId { get; set; }
        /// <summary>
        /// A raw byte array, held apart from the integer SDKProfileId below.
        /// </summary>
        byte[] SDKProfile { get; set; }
        string SerialNumber { get; set; }
        bool IsSNValid { get; set; }
        DateTime ExpirationDate { get; set; }
        string ProductVersion { get; set; }
        Guid BrandId { get; set; }
        int InstallType { get; set; }
        string ProductName { get; set; }
        string ApplicationName { get; set; }
        string ProductIcon { get; set; }
        bool EmailSent { get; set; }
        Guid RegistrationToken { get; set; }
        string BaseUpdateUrl { get; set; }
        int SDKProfileId {get;set;}
        string EmailAddress { get; set; }
        string TUDVersion { get; set; }
        int KeyPriority { get; set; }
        int ThrottleId { get; set; }
        Guid ReferringAppId { get; set; }
        string BPUuid { get; set; }
        string SymantecPSN { get; set; }
        string SymantecBlob { get; set; }   
    }
}
