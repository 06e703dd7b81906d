/*
 * Wraps one physical drive record, read by dynamic member access, as read-only properties plus a
 * formatted copy of its total size.
 */
using talnenia.Controller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class PDriveItem
    {
        public Nullable<long> TotalSpace { get; }
        public string TotalSpaceFmt { get; }
        public String Model { get; }
        public String Serial { get; }
        public String MediaType { get; }
        public String Type { get; }
        public Nullable<bool> IsRemovable { get; }

        public PDriveItem(dynamic drive)
        {
            // Each assignment converts the dynamic value at run time, so a value that cannot
            // convert to the property's type throws.
            TotalSpace    = drive.total_space;
            // Formats the value set on the line above, so this line must stay after that
            // assignment.
            TotalSpaceFmt = Utils.FormatBytes(TotalSpace);
            Model         = drive.model;
            Serial        = drive.serial;
            MediaType     = drive.media_type;
            Type          = drive.type;
            IsRemovable   = drive.removable;
        }        
    }
}
