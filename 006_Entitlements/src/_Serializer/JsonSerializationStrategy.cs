/*
 * Serializes any object to indented JSON with Newtonsoft, using camel-case names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace talnenia.EntitlementDefinitions
{
    public class JsonSerializationStrategy : ISerializationStrategy
    {
        public string Serialize(object objectToSerialize)
        {
            Newtonsoft.Json.Formatting format = Newtonsoft.Json.Formatting.Indented;

            object obj = objectToSerialize;
            
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // This resolver camel-cases property names, names set with JsonProperty, and
            // dictionary keys, so ErrorResponseMessage's "Message" entry comes out as "message".
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            return JsonConvert.SerializeObject(obj, format, settings);
        }
    }
}
