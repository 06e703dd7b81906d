/*
 * Shared MEF-exported view tagged for the "ClassicRegion" region. It takes the same main view
 * model type as its DataContext through an imported private property, so its XAML binds against
 * that model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using talnenia.Infrastructure;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Interaction logic for ClassicUIView.xaml
    /// </summary>
    [Export("ClassicUIView")]
    [ViewExport(RegionName = "ClassicRegion")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ClassicUIView : UserControl
    {
        public ClassicUIView()
        {
            InitializeComponent();
        }

        [Import]
        private MainUserControlViewModel ViewModel
        {
            // The as cast yields null rather than throwing when DataContext is unset or another
            // type.
            get { return DataContext as MainUserControlViewModel; }
            set { DataContext = value; }
        }
    }
}
