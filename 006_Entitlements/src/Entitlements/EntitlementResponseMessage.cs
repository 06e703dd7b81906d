/*
 * Response data for one product: identity, serial number state, expiry, update and branding
 * fields, the entitlement list and nested ProductResponse entries. It implements
 * IEqualityComparer, so collections given it compare responses by content while Object.Equals
 * stays reference-based. Equality covers a chosen subset of scalar fields plus the SDK profile
 * bytes and the ordered entitlement list. Hashing uses ProductId alone, a field that every equal
 * pair shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class EntitlementResponseMessage : IEntitlementResponseMessage, IEqualityComparer<EntitlementResponseMessage>
    {
        public EntitlementResponseMessage()
        {
            // Both lists start empty, so Equals can read Entitlements.Count without a null check
            // unless a caller assigns null.
            Entitlements = new List<EntitlementValue>();
            ProductResponse = new List<EntitlementResponseMessage>();
        }
        public List<EntitlementResponseMessage> ProductResponse { get; set; }
        public List<EntitlementValue> Entitlements { get; set; }
        public Guid ProductId { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid ECommId { get; set; }
        public byte[] SDKProfile { get; set; }
        public string SerialNumber { get; set; }
        public bool IsSNValid { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string ProductVersion { get; set; }
        public Guid BrandId { get; set; }
        public string BaseUpdateUrl { get; set; }
        public int InstallType { get; set; }
        public string ProductName { get; set; }
        public string ApplicationName { get; set; }
        public string ProductIcon { get; set; }
        public bool EmailSent { get; set; }
        public Guid RegistrationToken { get; set; }
        public int SDKProfileId { get; set; }
        public string EmailAddress { get; set; }
        public string TUDVersion { get; set; }
        public int KeyPriority { get; set; }
        public int ThrottleId { get; set; }
        public Guid ReferringAppId { get; set; }
        public string BPUuid { get; set; }

        public string SymantecPSN
        {
            get;
            set;
        }

        public string SymantecBlob
        {
            get;
            set;
        }


        public bool Equals(EntitlementResponseMessage x, EntitlementResponseMessage y)
        {
            //We avoid overriding Object.Equals(), so we don't break other code that relies on the reference comparison.
            bool ret = true;

            // Only these scalar fields take part; ApplicationId, RegistrationToken, EmailAddress,
            // ProductResponse and the remaining properties are ignored, so two messages that
            // differ only there compare equal. Strings compare by value through the string
            // operator.
            if (x.ProductId != y.ProductId ||
                x.ECommId != y.ECommId ||
                x.SerialNumber != y.SerialNumber ||
                x.IsSNValid != y.IsSNValid ||
                x.ExpirationDate != y.ExpirationDate ||
                x.ProductVersion != y.ProductVersion ||
                x.BrandId != y.BrandId ||
                x.BaseUpdateUrl != y.BaseUpdateUrl ||
                x.ProductName != y.ProductName ||
                x.ProductIcon != y.ProductIcon ||
                x.InstallType != y.InstallType)
            {
                return false;
            }

            // Equal references, including both null, pass; otherwise a single null fails, and two
            // separate arrays must match element by element, so {1,2} against a distinct {1,2}
            // passes through SequenceEqual.
            if (x.SDKProfile != y.SDKProfile &&
                (x.SDKProfile == null || y.SDKProfile == null || !x.SDKProfile.SequenceEqual(y.SDKProfile)))
            {
                return false;
            }

            if (x.Entitlements.Count != y.Entitlements.Count)
            {
                return false;
            }
            // Entries are compared by position, so the same entitlements in a different order make
            // the messages unequal. Data is compared through ToString, so the integer 5 and the
            // string "5" count as equal, and a null Data throws.
            for (int i = 0; i < x.Entitlements.Count; i++)
            {
                if ((x.Entitlements[i].Key != y.Entitlements[i].Key) || 
                    (x.Entitlements[i].Data.ToString() != y.Entitlements[i].Data.ToString()))
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        public int GetHashCode(EntitlementResponseMessage obj)
        {
            // ProductId is one of the fields Equals checks, so messages that compare equal always
            // get the same hash.
            return obj.ProductId.GetHashCode();
        }
    }
}
