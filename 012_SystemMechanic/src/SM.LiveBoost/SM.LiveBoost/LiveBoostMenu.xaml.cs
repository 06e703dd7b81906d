/*
 * MEF exports this menu view into the Prism LiveBoostArea region, sorted by hint 200; NonShared
 * gives each import its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using talnenia.Infrastructure;

namespace SM.LiveBoost
{
    [Export("LiveBoostMenu")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewSortHint("200")]
    [ViewExport(RegionName = "LiveBoostArea")]
    public partial class LiveBoostMenu : UserControl
    {
        public LiveBoostMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF injects the view model here; storing it in DataContext lets the XAML bindings
        /// resolve against it.
        /// </summary>
        [Import]
        private LiveBoostMenuViewModel ViewModel
        {
            get
            {
                return base.DataContext as LiveBoostMenuViewModel;
            }
            set
            {
                base.DataContext = value;
            }
        }
    }
}
