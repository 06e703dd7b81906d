using System;
using System.Security.Cryptography;
using talnenia.EntitlementDefinitions;
using Xunit;

namespace SystemMechanic.Tests.Entitlements
{
    public class LockBoxTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("{\"ePID\":\"a\",\"serial\":\"1234-5678\"}")]
        public void V3EncodeDecodeRoundTrips(string text)
        {
            string encoded = LockBoxFactoryV3.EncodeString(text);

            Assert.NotEqual(text, encoded);
            Assert.Equal(text, LockBoxFactoryV3.DecodeString(encoded));
        }

        [Fact]
        public void V2KnownKeyRoundTripsAndTrimsPadding()
        {
            string encoded = LockBoxFactoryV2.EncryptStringToString("sixteen chars!!!", LockBoxFactoryV2.TalneniaKey);

            Assert.Equal("sixteen chars!!!", LockBoxFactoryV2.DecryptStringToString(encoded, LockBoxFactoryV2.TalneniaKey));
        }

        [Fact]
        public void DecodeRejectsTextThatIsNotBase64()
        {
            Assert.Throws<FormatException>(() => LockBoxFactoryV3.DecodeString("not base64 %%"));
        }

        [Fact]
        public void PasswordKeyRejectsUnsupportedKeySize()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => LockBoxFactoryV2.EncryptStringToString("x", "some password", 192));
        }

        [Fact]
        public void WrongPasswordDoesNotGiveBackTheText()
        {
            string encoded = LockBoxFactoryV2.EncryptStringToString("secret licence data", "password one");

            string decoded;
            try
            {
                decoded = LockBoxFactoryV2.DecryptStringToString(encoded, "password two");
            }
            catch (CryptographicException)
            {
                decoded = null;
            }
            Assert.NotEqual("secret licence data", decoded);
        }
    }
}
