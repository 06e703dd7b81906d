/*
 * Contracts for a keyed message, a payload of messages and properties, and a strategy that turns
 * any object into a string; Message, Payload and JsonSerializationStrategy implement them.
 */
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions
{
    public interface IMessage
    {
        string Key { get; set; }
        object Data { get; set; }
    }

    public interface IPayload
    {
        IDictionary<string, object> Properties { get; }
        IList<Message> Messages { get; }
    }

    public interface ISerializationStrategy
    {
        string Serialize(object objectToSerialize);
    }
}
