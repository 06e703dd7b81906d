/*
 * Holds a list of messages and a property dictionary and renders itself to JSON through ToString.
 * JsonSerializationStrategy serializes the whole object, so Properties and Messages appear as
 * camel-case members. If serialization throws, ToString returns a small error array with the
 * exception message instead of letting the exception escape.
 */
using System;
using System.Collections.Generic;
using talnenia.EntitlementDefinitions;

namespace talnenia.EntitlementDefinitions
{
    public class Payload : IPayload
    {
        private ISerializationStrategy _serializationStrategy = new JsonSerializationStrategy();
        private IDictionary<string,object> _properties = new Dictionary<string, object>();
        private List<Message> _messages = new List<Message>();
        public Payload()
        {

        }

        public Payload(IEnumerable<Message> messages)
        {
            // The messages are copied into the internal list; a null sequence makes AddRange throw
            // ArgumentNullException.
            _messages.AddRange(messages);
        }

        private static string HandleSerializationError(Payload payload, Exception ex)
        {
            string output = string.Empty;
            try
            {
                // Doubled braces are String.Format escapes for literal braces, giving output such
                // as [{ name: "error", data: "Bad value"}].
                output = String.Format("[{{ name: \"error\", data: \"{0}\"}}]", ex.Message);
            }
            catch
            {
                output = "[]";
            }
            return output;
        }

        private string Serialize()
        {
            return _serializationStrategy.Serialize(this);
        }

        public  override string ToString()
        {
            string output = string.Empty;

            try
            {
                output = Serialize();
            }
            catch (Exception ex)
            {
                output = HandleSerializationError(this, ex);
            }
            return output;
        }

        /// <summary>
        /// Only a getter, but it returns the live dictionary, so callers add properties to it
        /// directly.
        /// </summary>
        public IDictionary<string,object> Properties
        {
            get { return _properties; }
        }

        public IList<Message> Messages
        {
            get { return _messages; }
        }
    }
}
