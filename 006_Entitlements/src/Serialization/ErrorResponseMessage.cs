/*
 * Error message whose key is ERROR_RESPONSE_KEY and whose data is a dictionary with one "Message"
 * entry holding the given text.
 */
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class ErrorResponseMessage : Message
    {
        public ErrorResponseMessage(string errorMessage)
        {
            _key = Constants.MessageKey.ERROR_RESPONSE_KEY;

            IDictionary<string, string> data = new Dictionary<string, string>();
            data.Add("Message",errorMessage);

            _data = data;
        }

    }
}
