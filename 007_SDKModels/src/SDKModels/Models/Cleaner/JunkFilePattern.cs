using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Common data model for a Junk constituent item (Temporary internet file, MRU item, etc.)
    /// </summary>
    public class JunkFilePattern
    {
        /// <summary>
        /// Numeric unique identifier that describes type of this pattern.
        /// </summary>
        public int Id = 0;

        /// <summary>
        /// Mask to use to identify this junk pattern locally.
        /// </summary>
        public string Mask { get; set; }

        /// <summary>
        /// Description of this type.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Indicates if checkbox is Selected.
        /// </summary>
        public bool Selected = false;

        /// <summary>
        /// Creates a new instance of Junk constituent items.
        /// </summary>
        public JunkFilePattern() 
        {
            Id = 0;
        }

        /// <summary>
        /// Creates a new instance of Junk constituent items.
        /// </summary>
        /// <param name="item">Raw data that identifies a pattern.</param>
        public JunkFilePattern(JObject item)
        {
            // A missing tool_id or selected key makes these casts throw. A missing mask or
            // tool_name leaves that property null.
            Id = (int)item["tool_id"];
            Selected = (bool)item["selected"];
            Mask = (string)item["mask"];
            // The description is taken from tool_name, not from a description key.
            Description = (string)item["tool_name"];
       }
    }
}
