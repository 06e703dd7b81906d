using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    /// <summary>
    /// An instance of this class represents an item received in a problem result from the AcceleWrite SDK tool.
    /// </summary>
    public class AcceleWriteItem : BaseProblemItem
    {
        #region Properties

        /// <summary>
        /// Drive associated with this result item.
        /// </summary>
        public string Drive { get; private set; }

        /// <summary>
        /// If true, this is the system drive.
        /// </summary>
        public bool? IsSystemDrive { get; private set; }

        /// <summary>
        /// If true, AcceleWrite is enabled on this drive.
        /// </summary>
        public bool? Enabled { get; private set; }

        /// <summary>
        /// Number of fragmentations prevented.
        /// </summary>
        public long? FragmentsPrevented { get; private set; }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="item">Raw data for this result item.</param>
        /// <param name="parent">Object which created this result item. Most commonly, will reference an instance of AcceleWriteToolResult.</param>
        public AcceleWriteItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }

        /// <summary>
        /// Deserializes the properties for this object.
        /// </summary>
        public override void Deserialize()
        {
            // Base deserialization runs before the drive-specific fields are read.
            base.Deserialize();
            if (RawData is JObject)
            {
                // system_drive and enabled are cast without a presence check, so the payload must
                // carry both. fragments_prevented is optional and stays null when it is absent or
                // not a scalar.
                IsSystemDrive = (bool)RawData.system_drive;
                Enabled = (bool)RawData.enabled;
                if (RawData.fragments_prevented is JValue) FragmentsPrevented = RawData.fragments_prevented;
                Drive = RawData.drive;
            }
        }

        #endregion
    }
}
