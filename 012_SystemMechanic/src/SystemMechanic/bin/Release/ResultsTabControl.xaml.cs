/*
 * A WPF user control whose constructor only calls InitializeComponent, so its content and any
 * bindings come entirely from the matching XAML.
 */
namespace SM.Tools {
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// ResultsTabControl
    /// </summary>
    public partial class ResultsTabControl : System.Windows.Controls.UserControl {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ResultsTabControl() {
            this.InitializeComponent();
        }
    }
}
