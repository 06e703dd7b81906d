/*
 * Holds one reliability record as fourteen private string fields, each filled in the constructor
 * from the same-named member of a runtime-bound object. No further members are shown here.
 */
using System.Management;

namespace talnenia.SDKModels
{
    public class ReliabilityItem
    {
        /// <summary>
        /// Each initializer is overwritten by the constructor, so a null member on the source
        /// leaves null here rather than empty.
        /// </summary>
        private string product_name = string.Empty;
        private string record_number = string.Empty;
        private string file_version = string.Empty;
        private string event_type = string.Empty;
        private string level = string.Empty;
        private string filename = string.Empty;
        private string product_version = string.Empty;
        private string description = string.Empty;
        private string summary = string.Empty;
        private string size = string.Empty;
        private string event_id = string.Empty;
        private string company_name = string.Empty;
        private string signer = string.Empty;
        private string time_stamp = string.Empty;

        /// <summary>
        /// Members are resolved at runtime, so a null item, a missing member or a non-string value
        /// can fail only when this runs.
        /// </summary>
        public ReliabilityItem(dynamic item)
        {
            product_name = item.product_name;
            record_number = item.record_number;
            file_version = item.file_version;
            event_type = item.event_type;
            level = item.level;
            filename = item.filename;
            product_version = item.product_version;
            description = item.description;
            summary = item.summary;
            size = item.size;
            event_id = item.event_id;
            company_name = item.company_name;
            signer = item.signer;
            time_stamp = item.time_stamp;
        }
    }
}
