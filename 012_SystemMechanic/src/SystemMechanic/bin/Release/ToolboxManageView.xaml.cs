/*
 * A WPF view exported to MEF under the contract name ToolboxManageView. Being NonShared, each
 * import creates a new view, and MEF then injects a ToolsViewModel that becomes its DataContext.
 */
namespace SM.Tools {
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// ToolboxManageView
    /// </summary>
    [System.ComponentModel.Composition.PartCreationPolicyAttribute(System.ComponentModel.Composition.CreationPolicy.NonShared), System.ComponentModel.Composition.ExportAttribute("ToolboxManageView")]
    public partial class ToolboxManageView : System.Windows.Controls.UserControl {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ToolboxManageView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Setting this import replaces the DataContext, so XAML bindings resolve against the
        /// injected ToolsViewModel from then on.
        /// </summary>
        [System.ComponentModel.Composition.ImportAttribute()]
        private ToolsViewModel ViewModel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Returns null if DataContext was never set or holds some other type.
                return this.DataContext as ToolsViewModel;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.DataContext = value;
            }
        }
    }
}
