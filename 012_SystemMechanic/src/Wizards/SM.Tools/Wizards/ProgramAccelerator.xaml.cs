/*
 * Code-behind for a view exported through MEF, with a new control for each import (NonShared);
 * composition injects the view model, which becomes the DataContext so the XAML bindings resolve
 * against it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using talnenia.Common;
using talnenia.SDKModels;
using SM.Tools.Wizards.ViewModels;

namespace SM.Tools.Wizards
{
    /// <summary>
    /// Interaction logic for ProgramAccelerator.xaml
    /// </summary>
    [Export("ProgramAcceleratorView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ProgramAcceleratorControl
    {
        public ProgramAcceleratorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter returns null if DataContext holds another type.
        /// </summary>
        [Import]
        private ProgramAcceleratorViewModel ViewModel
        {
            get
            {
                return DataContext as ProgramAcceleratorViewModel;
            }

            set
            {
                DataContext = value;
            }
        }
    }
}
