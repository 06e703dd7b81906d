/*
 * Holds one application's name together with the application, product and product family GUIDs it
 * maps to.
 */
using System;

namespace talnenia.EntitlementDefinitions.ApplicationProducts
{
    public class ApplicationProduct
    {
        public string ApplicationName { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid ProductId { get; set; }
        public Guid ProductFamilyId { get; set; }
    }
}
