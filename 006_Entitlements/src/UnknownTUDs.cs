/*
 * Request shapes: a version string, items named by folder and file name, and items known by ID and
 * version. Neither list is initialized, so both stay null until they are assigned or deserialized.
 */
using System;
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.TUDs
{
    public class TUDUnknownItem
    {
        public string Folder { get; set; }
        public string FileName { get; set; }
    }

    public class TUDExistingItem
    {
        public int ID { get; set; }
        public int Version { get; set; }
    }

    public class TUDRequest
    {
        public string Version { get; set; }														    
        public List<TUDUnknownItem> UnknownItems { get; set; }
        public List<TUDExistingItem> ExistingItems { get; set; }
    }
}
