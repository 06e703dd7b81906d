/*
 * A WPF view exported to MEF under the contract name ToolboxCleanView and tagged for the
 * MainRegion region. Because it is NonShared, each request builds a new instance, into which MEF
 * then injects a ToolsViewModel that serves as its DataContext.
 */
namespace SM.Tools {
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// ToolboxCleanView
    /// </summary>
    [talnenia.Infrastructure.ViewExportAttribute(RegionName="MainRegion")]
    [System.ComponentModel.Composition.PartCreationPolicyAttribute(System.ComponentModel.Composition.CreationPolicy.NonShared), System.ComponentModel.Composition.ExportAttribute("ToolboxCleanView")]
    public partial class ToolboxCleanView : System.Windows.Controls.UserControl {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ToolboxCleanView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// MEF sets this import only after the constructor and InitializeComponent have run, so
        /// XAML bindings see the view model only once composition assigns it.
        /// </summary>
        [System.ComponentModel.Composition.ImportAttribute()]
        private ToolsViewModel ViewModel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The as cast yields null whenever DataContext holds anything other than a
                // ToolsViewModel.
                return this.DataContext as ToolsViewModel;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.DataContext = value;
            }
        }
    }
}
