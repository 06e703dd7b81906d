using System;
using talnenia.Common;
using Xunit;

namespace SystemMechanic.Tests.Common
{
    public class CommonUtilTests
    {
        [Theory]
        [InlineData("User@Example.com", " user@example.com ", 0)]
        [InlineData("user@example.com", "other@example.com", 12)]
        [InlineData("userexample.com", "userexample.com", 11)]
        [InlineData("", "user@example.com", 11)]
        public void EmailCheck(string first, string second, int expected)
        {
            Assert.Equal(expected, CommonUtil.IsEmailAddressValid(first, second));
        }

        [Theory]
        [InlineData("19.1.1.0", "19.1.0.9", true)]
        [InlineData("19.1.1.0", "19.1.1.0", true)]
        [InlineData("19.0.9.9", "19.1.0.0", false)]
        [InlineData("", "19.1.0.0", false)]
        public void VersionComparison(string newVersion, string oldVersion, bool expected)
        {
            Assert.Equal(expected, CommonUtil.IsNewOrSameVersion(newVersion, oldVersion));
        }

        [Fact]
        public void SecondInstanceFindsTheFirst()
        {
            string guid = "smcommon-test-" + Guid.NewGuid().ToString("N");

            Assert.False(CommonUtil.IsAppRunning(guid));
            Assert.True(CommonUtil.IsAppRunning(guid));
        }
    }
}
