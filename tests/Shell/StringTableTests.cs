using StringProtection;
using Xunit;

namespace SystemMechanic.Tests.Shell
{
    // The protected string table: the offset each caller passes gives the string it implies (an entry is a 4-byte
    // length and UTF-16 text, the next one follows it).
    public class StringTableTests
    {
        [Theory]
        [InlineData(256, "-analyze")]
        [InlineData(276, "-repair")]
        [InlineData(602, "deep")]
        [InlineData(1668, "PrivacyGuardianDashboardView")]
        [InlineData(3734, "TotalRecommendations")]
        [InlineData(4940, "HintContent")]
        [InlineData(5004, "MalwareKillerScanView")]
        public void OffsetGivesTheCallersString(int offset, string expected)
        {
            Assert.Equal(expected, StringTable.Get(offset));
        }
    }
}
