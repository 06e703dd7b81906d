/*
 * A plain WPF user control with no logic of its own; its constructor calls InitializeComponent so
 * that the matching XAML markup builds the control.
 */
namespace SM.Tools {
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// PreAnalyzeTabControl_Copy
    /// </summary>
    public partial class PreAnalyzeTabControl : System.Windows.Controls.UserControl {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PreAnalyzeTabControl() {
            this.InitializeComponent();
        }
    }
}
