using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.EntitlementDefinitions;
using talnenia.EntitlementDefinitions.Entitlements;
using Xunit;

namespace SystemMechanic.Tests.Entitlements
{
    public class EntitlementMessageTests
    {
        [Fact]
        public void PayloadSerialisesMessagesInCamelCase()
        {
            Payload payload = new Payload(new Message[] { new ErrorResponseMessage("licence refused") });
            payload.Properties["ver"] = "1";

            JObject json = JObject.Parse(payload.ToString());

            Assert.Equal("1", (string)json["properties"]["ver"]);
            JToken message = json["messages"][0];
            Assert.Equal(Constants.MessageKey.ERROR_RESPONSE_KEY, (string)message["key"]);
            Assert.Equal("licence refused", (string)message["data"]["message"]);
        }

        [Fact]
        public void ResponseMessageReadsBackAndComparesEqual()
        {
            EntitlementResponseMessage sent = new EntitlementResponseMessage
            {
                SerialNumber = "ABCD-1234",
                IsSNValid = true,
                ProductVersion = "19.1.1.0",
            };
            sent.Entitlements.Add(new EntitlementValue((int)EntitlementFeatureType.LicenseState, 2));

            EntitlementResponseMessage read = JsonConvert.DeserializeObject<EntitlementResponseMessage>(JsonConvert.SerializeObject(sent));

            Assert.True(sent.Equals(sent, read));
            Assert.Equal("68", read.Entitlements[0].Key);
            read.Entitlements[0].Data = 3;
            Assert.False(sent.Equals(sent, read));
        }

        [Fact]
        public void EntitlementTakesItsFeatureFromTheValueKey()
        {
            Entitlement entitlement = new Entitlement(new EntitlementValue((int)EntitlementFeatureType.IsFree, true));

            Assert.Equal(EntitlementFeatureType.IsFree, entitlement.FeatureID);
            Assert.Equal(entitlement, new Entitlement(new EntitlementValue(45, true)));
        }
    }
}
