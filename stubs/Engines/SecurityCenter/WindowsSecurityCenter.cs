// Stand-in for Windows Security Center as the project reaches it (WscDll: registering the product and reporting its state;
// WscApi: the other antivirus / antispyware products it knows), in the namespace its callers import. Like the Security
// Center, it keeps the registrations for every program and run: products.json in its folder (Folder: set in code, else the
// FolderVariable environment variable, else ProgramData\talnenia\SecurityCenter), read and written on each call, which also
// lists the other vendors' products it knows ("Own": false). It changes nothing on the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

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
        /// <summary>
        /// Environment variable naming the Security Center folder (read when Folder is not set)
        /// </summary>
        public const string FolderVariable = "TALNENIA_WSC_DIR";

        private static readonly object sync = new object();
        private static string folder;

        /// <summary>
        /// The Security Center folder: set here, else the FolderVariable environment variable, else ProgramData\talnenia\SecurityCenter
        /// </summary>
        public static string Folder
        {
            get { return vsecapi.VSEEngine.ChooseFolder(folder, FolderVariable, "SecurityCenter"); }
            set { folder = value; }
        }

        /// <summary>
        /// The products registered with the Security Center
        /// </summary>
        public static IList<WscProduct> Products
        {
            get
            {
                lock (sync)
                {
                    string path = Path.Combine(Folder, "products.json");
                    return !File.Exists(path) ? new List<WscProduct>() : JArray.Parse(File.ReadAllText(path)).Select(p => new WscProduct
                    {
                        Guid = (string)p["Guid"],
                        Kind = (string)p["Kind"],
                        DisplayName = (string)p["DisplayName"],
                        State = (int?)p["State"] ?? 0,
                        UpToDate = (bool?)p["UpToDate"] ?? false,
                        Own = (bool?)p["Own"] ?? false,
                    }).ToList();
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
            lock (sync)
            {
                var products = Products.Where(p => !Is(p, kind, productGuid)).ToList();
                products.Add(new WscProduct
                {
                    Guid = productGuid,
                    Kind = kind,
                    DisplayName = displayName,
                    State = state,
                    UpToDate = upToDate,
                    Own = true,
                });
                Write(products);
            }
        }

        private static void Unregister(string kind, string productGuid)
        {
            lock (sync)
            {
                Write(Products.Where(p => !Is(p, kind, productGuid)).ToList());
            }
        }

        private static void Update(string kind, string productGuid, int state, bool upToDate)
        {
            lock (sync)
            {
                var products = Products;
                var product = products.FirstOrDefault(p => Is(p, kind, productGuid));
                if (product != null)
                {
                    product.State = state;
                    product.UpToDate = upToDate;
                    Write(products);
                }
            }
        }

        private static bool Is(WscProduct product, string kind, string productGuid)
        {
            return product.Kind == kind && string.Equals(product.Guid, productGuid, StringComparison.OrdinalIgnoreCase);
        }

        private static void Write(IList<WscProduct> products)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "products.json"), JArray.FromObject(products).ToString());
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
    }
}
