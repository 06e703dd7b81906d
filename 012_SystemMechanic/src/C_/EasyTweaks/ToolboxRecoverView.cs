namespace SM.Tools
{
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.Export("ToolboxRecoverView")]
    public class ToolboxRecoverView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {

        internal System.Windows.Media.Animation.BeginStoryboard OnClick1_BeginStoryboard;

        internal System.Windows.Media.Animation.BeginStoryboard OnClick2_BeginStoryboard;

        internal System.Windows.Controls.TextBlock RecoverTitle;

        internal System.Windows.Controls.TextBlock RecoverDescription;

        internal System.Windows.Controls.Button ShowDetailsRecoverbutton;

        internal System.Windows.Controls.Button HideDetailsRecoverbutton;

        internal System.Windows.Controls.Grid SearchandRecoverStackPanel;

        internal System.Windows.Controls.Button SearchAndRecoverSectionbutton;

        internal System.Windows.Controls.StackPanel SearchAndRecoverSection;

        internal System.Windows.Controls.TextBlock SearchAndRecoverTitle;

        internal System.Windows.Controls.TextBlock SearchAndRecoverSubtitle;

        internal System.Windows.Controls.TextBlock SearchAndRecoverDetails;

        internal System.Windows.Controls.Button SystemTroubleshooterbutton;

        internal System.Windows.Controls.StackPanel SystemTroubleshooterSection;

        internal System.Windows.Controls.TextBlock SystemTroubleshooterTitle;

        internal System.Windows.Controls.TextBlock SystemTroubleshootertitle;

        internal System.Windows.Controls.TextBlock CreateRegistryBackupDetails;

        internal System.Windows.Controls.Button SystemRestoreSectionbutton;

        internal System.Windows.Controls.StackPanel SystemRestoreSection;

        internal System.Windows.Controls.TextBlock SystemRestoreTitle1;

        internal System.Windows.Controls.TextBlock SystemRestoreSubtitle;

        internal System.Windows.Controls.TextBlock SystemRestoreDetails;

        internal System.Windows.Controls.Button ResetComputerButton;

        internal System.Windows.Controls.StackPanel ResetComputerSection;

        internal System.Windows.Controls.TextBlock ResetComputerSubtitle;

        internal System.Windows.Controls.TextBlock ResetComputerDetails;

        internal System.Windows.Controls.Button SystemRestoreConfigurebutton;

        internal System.Windows.Controls.StackPanel SystemRestoreConfigureSection;

        internal System.Windows.Controls.TextBlock SystemRestoreConfigureSubtitle;

        internal System.Windows.Controls.TextBlock SystemRestoreConfigureDetails;

        private bool _contentLoaded;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ToolboxRecoverView()
        {
            this.InitializeComponent();
        }

        [System.ComponentModel.Composition.Import]
        private SM.Tools.ToolsViewModel ViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.DataContext as SM.Tools.ToolsViewModel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.DataContext = value;
            }

        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/SystemMechanic;component/src/c_/easytweaks/toolboxrecoverview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    {
                        this.OnClick1_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
                        break;
                    }
                case 2:
                    {
                        this.OnClick2_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
                        break;
                    }
                case 3:
                    {
                        this.RecoverTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 4:
                    {
                        this.RecoverDescription = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 5:
                    {
                        this.ShowDetailsRecoverbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 6:
                    {
                        this.HideDetailsRecoverbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 7:
                    {
                        this.SearchandRecoverStackPanel = ((System.Windows.Controls.Grid)(target));
                        break;
                    }
                case 8:
                    {
                        this.SearchAndRecoverSectionbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 9:
                    {
                        this.SearchAndRecoverSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 10:
                    {
                        this.SearchAndRecoverTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 11:
                    {
                        this.SearchAndRecoverSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 12:
                    {
                        this.SearchAndRecoverDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 13:
                    {
                        this.SystemTroubleshooterbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 14:
                    {
                        this.SystemTroubleshooterSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 15:
                    {
                        this.SystemTroubleshooterTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 16:
                    {
                        this.SystemTroubleshootertitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 17:
                    {
                        this.CreateRegistryBackupDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 18:
                    {
                        this.SystemRestoreSectionbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 19:
                    {
                        this.SystemRestoreSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 20:
                    {
                        this.SystemRestoreTitle1 = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 21:
                    {
                        this.SystemRestoreSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 22:
                    {
                        this.SystemRestoreDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 23:
                    {
                        this.ResetComputerButton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 24:
                    {
                        this.ResetComputerSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 25:
                    {
                        this.ResetComputerSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 26:
                    {
                        this.ResetComputerDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 27:
                    {
                        this.SystemRestoreConfigurebutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 28:
                    {
                        this.SystemRestoreConfigureSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 29:
                    {
                        this.SystemRestoreConfigureSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 30:
                    {
                        this.SystemRestoreConfigureDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
