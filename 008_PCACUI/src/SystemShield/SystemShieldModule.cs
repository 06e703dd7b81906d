/*
 * Exports the class to MEF as a Prism module so the module catalog can find and load it; both its
 * constructor and its Initialize method are empty, so loading it does nothing more here.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using System.ComponentModel.Composition;
using talnenia.SDKModels;

namespace SM.SystemShield
{
    //inherits from the IModule interface
    [ModuleExport(typeof(SystemShieldModule))]
    public class SystemShieldModule : IModule
    {

        [ImportingConstructor]
        public SystemShieldModule()
        {
        }

        public void Initialize()
        {
        }
    }
}
