using System.Windows.Controls;

namespace SM.Tools.Images
{
    /// <summary>
    /// Interaction logic for MemoryDefragAnimationControl.xaml
    /// </summary>
    public partial class MemoryDefragAnimationControl
    {
        public MemoryDefragAnimationControl()
        {
            // Builds the elements declared in MemoryDefragAnimationControl.xaml; without this call
            // the control shows nothing.
            InitializeComponent();
        }
    }
}
