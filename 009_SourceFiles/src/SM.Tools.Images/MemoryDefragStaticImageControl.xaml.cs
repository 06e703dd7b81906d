/*
 * WPF control code-behind; the constructor only builds its XAML-declared visuals.
 */
using System.Windows.Controls;

namespace SM.Tools.Images
{
    /// <summary>
    /// Interaction logic for MemoryDefragStaticImageControl.xaml
    /// </summary>
    public partial class MemoryDefragStaticImageControl
    {
        public MemoryDefragStaticImageControl()
        {
            // Must run before any named XAML elements are accessed.
            InitializeComponent();
        }
    }
}
