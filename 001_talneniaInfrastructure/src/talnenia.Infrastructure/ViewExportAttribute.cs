using System;
using System.ComponentModel.Composition;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// Exports a view for a region of the main window: AppContext places it in the region (the ContentControl of
    /// that name) when the program's start hands the main window over.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewExportAttribute : ExportAttribute, IViewRegionRegistration
    {
        public ViewExportAttribute()
            : base(typeof(object))
        {
        }

        /// <summary>
        /// region name
        /// </summary>
        public string RegionName { get; set; }
    }
}
