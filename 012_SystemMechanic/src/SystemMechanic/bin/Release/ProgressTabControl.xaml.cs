/*
 * A code-free WPF user control; the constructor's InitializeComponent call loads the matching
 * XAML, so every element of the control is defined there.
 */
namespace SM.Tools {
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// ProgressTabControl
    /// </summary>
    public partial class ProgressTabControl : System.Windows.Controls.UserControl {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProgressTabControl() {
            this.InitializeComponent();
        }
    }
}
