using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Adds no members; only fixes the tool kind to StoredPasswords for a profile.
    /// </summary>
    internal class StoredPasswordsTool : ToolModelBase
    {
        public StoredPasswordsTool(string profileName) : base(ToolEnum.StoredPasswords, profileName)
        {
        }
    }
}
