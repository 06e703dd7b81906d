/*
 * Holds fixed GUID strings that serve as page identifiers, each named by what the page offers.
 */
namespace talnenia.Controller
{
    public class Pages
    {
        public const string AddTime = "c7a7303a-3539-4d25-a78e-15171ce7a02d";
        public const string GetHelp = "edfce2e9-20bb-4184-8078-d66241ff6f6a";
        public const string Upgrade = "58719907-22f4-4edb-9abb-16c62ffb3000";
        public const string GetFeedback = "bf06aa46-be9b-4ecb-94f1-047d8c0a149f";
        public const string NeedHelpEnteringKey = "eb5fdefd-1db9-4831-a71b-4f8384442c5c";
        /// <summary>
        /// Unlike the others, this value contains upper-case hex digits, so case-sensitive
        /// comparisons must use this exact casing.
        /// </summary>
        public const string ProductPage = "c64398ff-ae0a-4E67-A996-b2d491394057";
    }
}
