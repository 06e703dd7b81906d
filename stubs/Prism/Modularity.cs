// Stand-in for Prism 4's module and region attributes (Microsoft.Practices.Prism.Modularity, .MefExtensions.Modularity,
// .Regions): only the members the project calls.
using System;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute
    {
        public ModuleExportAttribute(Type moduleType)
            : base(typeof(Microsoft.Practices.Prism.Modularity.IModule))
        {
        }
    }
}

namespace Microsoft.Practices.Prism.Regions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
        }
    }
}
