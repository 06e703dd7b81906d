/*
 * Request body serialized to JSON when uploading TUD data.
 */
namespace MELBETIX.ActiveBridge
{
    public class TUDModel
    {
        public string MACAddress { get; set; }
        public string Content { get; set; }
        public int SortOrder { get; set; }
    }
}
