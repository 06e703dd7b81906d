/*
 * Builds and refreshes a product record from a dynamic JSON object and answers licensing questions
 * from its entitlement list. The constructor only delegates to Update, which copies the JSON
 * members into public fields and then derives Priority from the entitlements it has just loaded.
 * LicenseState, the three Is…Version checks and Priority all read entitlement data through
 * GetFeatureValue.
 */
namespace talnenia.Controller
{
    using System;
    using talnenia.Common;
    using talnenia.EntitlementDefinitions.Entitlements;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Runtime.CompilerServices;

    public class Product
    {
        /// <summary>
        /// The JSON names given here (Name, Id, Email, IsSnValid) are the same keys Update reads
        /// from rawData.
        /// </summary>
        [JsonProperty("Name")]
        public string ProductName;
        public string ApplicationName;
        [JsonProperty("Id")]
        public string ProductId;
        public string ECommId;
        public string ApplicationId;
        public string ProductVersion;
        public string BrandId;
        public string SerialNumber;
        public string BaseUpdateUrl;
        [JsonProperty("Email")]
        public string EmailAddress;
        public DateTime ExpirationDate;
        public DateTime LastCheck;
        public int LastError;
        [JsonProperty("IsSnValid")]
        public bool IsSNValid;
        public Entitlements Entitlements;
        public int Priority;
        public int ThrottleId;
        public int SegmentId;

        /// <summary>
        /// Not serialized because it is recomputed from Entitlements on each read.
        /// </summary>
        [JsonIgnore]
        public LicenseState LicenseState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.GetFeatureValue<LicenseState>(EntitlementFeatureType.LicenseState);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Product(dynamic rawData)
        {
            this.Update(rawData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(dynamic rawData)
        {
            this.ProductId = rawData.Id;
            this.ApplicationId = rawData.ApplicationId;
            this.ECommId = rawData.ECommId;
            // A missing or null IsSnValid casts to a null bool? and becomes false.
            this.IsSNValid = ((bool?) rawData.IsSnValid) ?? false;
            this.BrandId = rawData.BrandId;
            this.SerialNumber = rawData.SerialNumber;
            // A missing expiration date falls back to DateTime.MinValue instead of staying null.
            this.ExpirationDate = rawData.ExpirationDate ?? DateTime.MinValue;
            string str = rawData.ProductVersion;
            // Both a null and an empty version are replaced by the value from
            // Utils.GetCurrentProductVersion.
            if (string.IsNullOrEmpty(str))
            {
                this.ProductVersion = Utils.GetCurrentProductVersion();
            }
            else
            {
                this.ProductVersion = str;
            }
            this.ProductName = rawData.Name;
            this.ApplicationName = this.ProductName;
            // These members are assigned only when they are JSON values, so on a repeated Update
            // an absent or non-value member leaves the earlier field value in place.
            if (rawData.Email is JValue)
            {
                this.EmailAddress = rawData.Email;
            }
            if (rawData.LastCheck is JValue)
            {
                this.LastCheck = rawData.LastCheck;
            }
            if (rawData.LastError is JValue)
            {
                this.LastError = rawData.LastError;
            }
            // Entitlements is replaced only when an array is supplied; otherwise the previous
            // list, or null on first construction, is kept.
            if (rawData.Entitlements is JArray)
            {
                this.Entitlements = new Entitlements(rawData.Entitlements);
            }
            this.ThrottleId = rawData.ThrottleId ?? 0;
            this.SegmentId = rawData.SegmentId ?? 0;
            this.BaseUpdateUrl = rawData.BaseUpdateUrl;
            // This must run after Entitlements is set; with no matching entitlement, Priority
            // becomes 0.
            this.Priority = this.GetFeatureValue<int>(EntitlementFeatureType.SMUpdateCheckRequired);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsActivePaidVersion()
        {
            try
            {
                // Both conditions must hold: a matching license state alone returns false when
                // IsSNValid is false.
                return (this.GetFeatureValue<LicenseState>(EntitlementFeatureType.LicenseState) == LicenseState.ActivePaid) && IsSNValid;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExpiredPaidVersion()
        {
            try
            {
                return (this.GetFeatureValue<LicenseState>(EntitlementFeatureType.LicenseState) == LicenseState.ExpiredPaid) && IsSNValid;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsActiveTrialVersion()
        {
            try
            {
                return (this.GetFeatureValue<LicenseState>(EntitlementFeatureType.LicenseState) == LicenseState.Trial) && IsSNValid;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T GetFeatureValue<T>(EntitlementFeatureType feature)
        {
            // Returned when Entitlements is null, the feature is absent, or the lookup or cast
            // throws.
            T localrv = default(T);

            try
            {
                Entitlement entitlement  = this.Entitlements?[feature];
                if (entitlement != null)
                {
                    // Unboxes through object, so Data must already hold exactly T; for example, a
                    // boxed long read as int throws, is caught, and yields default(T).
                    return (T)(object)entitlement.Data;
                }
            }
            catch
            {
            }

            return localrv;
        }
    }
}
