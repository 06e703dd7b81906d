/*
 * A WPF user control with no code of its own; calling InitializeComponent in the constructor
 * builds its visual tree from the matching XAML markup.
 */
namespace SM.Tools {
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// StaticMemoryMechanicImageControl
    /// </summary>
    public partial class StaticMemoryMechanicImageControl : System.Windows.Controls.UserControl {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StaticMemoryMechanicImageControl() {
            this.InitializeComponent();
        }
    }
}
