/*
 * Shared MEF-exported main workspace view tagged for "WorkspaceRegion". After loading its XAML,
 * the constructor checks the standalone component type and may collapse the task pane column.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using talnenia.Common;
using talnenia.Infrastructure;

namespace SM.SystemMechanic {
    /// <summary>
    /// Main User Control Class
    /// </summary>
    [PartCreationPolicy( CreationPolicy.Shared )]
    [Export( "MainUserControl" )]
    [ViewExport( RegionName = "WorkspaceRegion" )]
    public partial class MainUserControl : UserControl {
        public MainUserControl() {
            // The markup must load first, because TaskPaneColumn is created by
            // InitializeComponent.
            InitializeComponent();

            // Hide the Task Pane if not part of the suite.
            if ( ApplicationConstants.StandaloneComponent == ApplicationConstants.ComponentType.AntiMalwareComponent 
                || ApplicationConstants.StandaloneComponent == ApplicationConstants.ComponentType.SystemMechanicComponent
                || ApplicationConstants.StandaloneComponent == ApplicationConstants.ComponentType.DriverUpdaterComponent )
                this.TaskPaneColumn.Width = new GridLength( 0 );
        }
    }
}
