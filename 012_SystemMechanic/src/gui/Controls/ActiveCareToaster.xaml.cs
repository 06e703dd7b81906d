/*
 * Toaster window exposed to MEF as one shared instance under the contract name
 * "ActiveCareToaster". Its view model arrives by property import and becomes the DataContext,
 * which XAML bindings then read.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using AU;

namespace SM.SystemMechanic {
    /// <summary>
    /// Interaction logic for ActiveCareToaster.xaml
    /// </summary>
    [PartCreationPolicy( CreationPolicy.Shared )]
    [Export( "ActiveCareToaster" )]
    public partial class ActiveCareToaster : Window
    {
        public ActiveCareToaster()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, so bindings resolve only once the import is satisfied.
        /// </summary>
        [Import]
        private ActiveCareToasterViewModel ViewModel
        {
            // Returns null if DataContext holds some other type.
            get { return DataContext as ActiveCareToasterViewModel; }
            set { DataContext = value; }
        }
    }
}
