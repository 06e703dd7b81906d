namespace talnenia.EntitlementDefinitions
{
    /// <summary>
    /// Encoding of the requests and replies exchanged with the entitlement server (version 3 of the lock box):
    /// the V2 cipher under the product key.
    /// </summary>
    public class LockBoxFactoryV3
    {
        public static string EncodeString(string AString)
        {
            return LockBoxFactoryV2.EncryptStringToString(AString);
        }

        public static string DecodeString(string AString)
        {
            return LockBoxFactoryV2.DecryptStringToString(AString);
        }
    }
}
