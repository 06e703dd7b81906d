namespace talnenia.SSDefs
{
    /// <summary>
    /// Interaction logic for GearShort20x20px.xaml
    /// </summary>
    public partial class GearShort20x20px : System.Windows.Controls.UserControl
    {
        public GearShort20x20px()
        {
            InitializeComponent();
        }
    }
}
