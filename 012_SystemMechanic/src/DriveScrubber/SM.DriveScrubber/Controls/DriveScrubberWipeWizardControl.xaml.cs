/*
 * Code-behind for a WPF control that MEF exports under a string contract as one shared instance
 * per container, with its view model injected into the data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using SM.DriveScrubber.ViewModels;

namespace SM.DriveScrubber
{
    [Export("DriveScrubberWipeWizardControl")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class DriveScrubberWipeWizardControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveScrubberWipeWizardControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this import after construction, and the setter passes the view model into
        /// DataContext for bindings. The getter returns null when DataContext holds any other type.
        /// </summary>
        [Import]
        private DriveScrubberWipeWizardViewModel MyDataContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.DataContext as DriveScrubberWipeWizardViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.DataContext = value; }
        }
    }
}
