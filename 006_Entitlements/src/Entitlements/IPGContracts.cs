/*
 * Response holding only a job identifier string.
 */
using System.Security.Cryptography;
using System.Security;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class SPResponse
    {
        public string JobId { get; set; }
    }
}
