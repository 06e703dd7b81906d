// Stand-in for Windows Security Center as the project reaches it (WscDll: registering the product and reporting its state;
// WscApi: the other antivirus / antispyware products it knows), in the namespace its callers import. It keeps the
// registrations in memory, so what a switch set can be read back (Products), and changes nothing on the machine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace talnenia.Common
{
    public class WscProduct
    {
        public string Guid { get; internal set; }

        /// <summary>
        /// "AV" (antivirus) or "AS" (antispyware)
        /// </summary>
        public string Kind { get; internal set; }

        public string DisplayName { get; internal set; }

        /// <summary>
        /// The WSC product state: 0 on, 1 off, 2 snoozed, 3 expired
        /// </summary>
        public int State { get; internal set; }

        public bool UpToDate { get; internal set; }

        /// <summary>
        /// Registered by this product through WscDll (not another vendor's product)
        /// </summary>
        public bool Own { get; internal set; }
    }

    public static class WscDll
    {
        private static readonly List<WscProduct> products = new List<WscProduct>();

        /// <summary>
        /// The products registered with the Security Center
        /// </summary>
        public static IList<WscProduct> Products
        {
            get
            {
                lock (products)
                {
                    return products.ToList();
                }
            }
        }

        public static void RegisterAV(string productGuid, string companyName, string version, string displayName, string productPath,
                                      bool expired, bool enabled, int state, bool upToDate)
        {
            Register("AV", productGuid, companyName, version, displayName, productPath, expired, enabled, state, upToDate);
        }

        public static void RegisterAS(string productGuid, string companyName, string version, string displayName, string productPath,
                                      bool expired, bool enabled, int state, bool upToDate)
        {
            Register("AS", productGuid, companyName, version, displayName, productPath, expired, enabled, state, upToDate);
        }

        public static void UnregisterAV(string productGuid)
        {
            Unregister("AV", productGuid);
        }

        public static void UnregisterAS(string productGuid)
        {
            Unregister("AS", productGuid);
        }

        public static void UpdateAV(string productGuid, int state, bool upToDate)
        {
            Update("AV", productGuid, state, upToDate);
        }

        public static void UpdateAS(string productGuid, int state, bool upToDate)
        {
            Update("AS", productGuid, state, upToDate);
        }

        private static void Register(string kind, string productGuid, string companyName, string version, string displayName,
                                     string productPath, bool expired, bool enabled, int state, bool upToDate)
        {
            lock (products)
            {
                Unregister(kind, productGuid);
                products.Add(new WscProduct
                {
                    Guid = productGuid,
                    Kind = kind,
                    DisplayName = displayName,
                    State = state,
                    UpToDate = upToDate,
                    Own = true,
                });
            }
        }

        internal static void AddOther(string displayName, int state)
        {
            lock (products)
            {
                products.Add(new WscProduct { Guid = Guid.NewGuid().ToString("B"), Kind = "AV", DisplayName = displayName, State = state });
            }
        }

        private static void Unregister(string kind, string productGuid)
        {
            lock (products)
            {
                products.RemoveAll(p => p.Kind == kind && string.Equals(p.Guid, productGuid, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static void Update(string kind, string productGuid, int state, bool upToDate)
        {
            lock (products)
            {
                var product = products.FirstOrDefault(p => p.Kind == kind && string.Equals(p.Guid, productGuid, StringComparison.OrdinalIgnoreCase));
                if (product != null)
                {
                    product.State = state;
                    product.UpToDate = upToDate;
                }
            }
        }
    }

    public static class WscApi
    {
        /// <summary>
        /// The names of the other vendors' antivirus and antispyware products that are on, separated by ", " ("" when none)
        /// </summary>
        public static string GetConflictingAVorAS()
        {
            return string.Join(", ", WscDll.Products.Where(p => !p.Own && p.State == 0).Select(p => p.DisplayName).Distinct());
        }

        /// <summary>
        /// Stand-in only: another vendor's product that the Security Center knows
        /// </summary>
        public static void AddOtherProduct(string displayName, int state)
        {
            WscDll.AddOther(displayName, state);
        }
    }
}
