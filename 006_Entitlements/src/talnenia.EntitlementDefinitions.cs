/*
 * Base key and data message that Payload serializes; JsonProperty fixes the JSON names to "key"
 * and "data", and subclasses such as ErrorResponseMessage set the protected fields directly.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace talnenia.EntitlementDefinitions
{
    public class Message : IMessage
    {
        protected object _data;
        [JsonProperty(PropertyName = "data")]
        public object Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Key starts as an empty string rather than null.
        /// </summary>
        protected string _key = String.Empty;
        [JsonProperty(PropertyName = "key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
}
