namespace SM.Tools
{
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.Export("ToolboxProtectView")]
    public class ToolboxProtectView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {

        internal System.Windows.Media.Animation.BeginStoryboard HideDetails_BeginStoryboard;

        internal System.Windows.Controls.TextBlock ProtectTitle;

        internal System.Windows.Controls.TextBlock ProtectDescription;

        internal System.Windows.Controls.Button ShowDetailsProtectbutton;

        internal System.Windows.Controls.Button HideDetailsProtectbutton;

        internal System.Windows.Controls.Grid SystemShieldGrid;

        internal System.Windows.Controls.Button SystemShieldSectionbutton;

        internal System.Windows.Controls.StackPanel SystemShieldSection;

        internal System.Windows.Controls.TextBlock SystemShieldTitle;

        internal System.Windows.Controls.TextBlock SystemShieldSubtitle;

        internal System.Windows.Controls.TextBlock SystemShieldDetails;

        internal System.Windows.Controls.Button SystemShieldFolderbutton;

        internal System.Windows.Controls.StackPanel SystemShieldFolderSection;

        internal System.Windows.Controls.TextBlock SystemShieldFolderSubtitle;

        internal System.Windows.Controls.TextBlock SystemShieldFolderDetails;

        internal System.Windows.Controls.Button SystemShieldFilebutton;

        internal System.Windows.Controls.StackPanel SystemShieldFileSection;

        internal System.Windows.Controls.TextBlock SystemShieldFileSubtitle;

        internal System.Windows.Controls.TextBlock SystemShieldFileDetails;

        internal System.Windows.Controls.Button SystemShieldConfigurebutton;

        internal System.Windows.Controls.StackPanel SystemShieldConfigureSection;

        internal System.Windows.Controls.TextBlock SystemShieldConfigureSubtitle;

        internal System.Windows.Controls.TextBlock SystemShieldConfigureDetails;

        internal System.Windows.Controls.Button SystemShieldQuarantinebutton;

        internal System.Windows.Controls.StackPanel SystemShieldQuarantineSection;

        internal System.Windows.Controls.TextBlock SystemShieldQuarantineSubtitle;

        internal System.Windows.Controls.TextBlock SystemShieldQuarantineDetails;

        internal System.Windows.Controls.Button SystemShieldHistorybutton;

        internal System.Windows.Controls.StackPanel SystemShieldHistorySection;

        internal System.Windows.Controls.TextBlock SystemShieldHistorySubtitle;

        internal System.Windows.Controls.TextBlock SystemShieldHistoryDetails;

        internal System.Windows.Controls.Grid DriveScrubberGrid;

        internal System.Windows.Controls.Button DriveScrubberbutton;

        internal System.Windows.Controls.StackPanel DriveScrubberSection;

        internal System.Windows.Controls.TextBlock DriveScrubberTitle;

        internal System.Windows.Controls.TextBlock DriveScrubberSubtitle;

        internal System.Windows.Controls.TextBlock DriveScrubberDetails;

        internal System.Windows.Controls.Button DriveScrubberBootUSBbutton;

        internal System.Windows.Controls.StackPanel DriveScrubberBootUSBSection;

        internal System.Windows.Controls.TextBlock DriveScrubberBootUSBSubtitle;

        internal System.Windows.Controls.TextBlock DriveScrubberBootUSBDetails;

        internal System.Windows.Controls.Button SecurityOptimizerSectionbutton;

        internal System.Windows.Controls.StackPanel SecurityOptimizerSection;

        internal System.Windows.Controls.TextBlock SecurityOptimizerTitle;

        internal System.Windows.Controls.TextBlock SecurityOptimizerSubtitle;

        internal System.Windows.Controls.TextBlock SecurityOptimizerDetails;

        internal System.Windows.Controls.Button PrivacyShieldSectionbutton;

        internal System.Windows.Controls.StackPanel PrivacyShieldSection;

        internal System.Windows.Controls.TextBlock PrivacyShieldTitle;

        internal System.Windows.Controls.TextBlock PrivacyShieldSubtitle;

        internal System.Windows.Controls.TextBlock PrivacyShieldDetails;

        internal System.Windows.Controls.Button IncineratorSectionbutton;

        internal System.Windows.Controls.StackPanel IncineratorSection;

        internal System.Windows.Controls.TextBlock IncineratorTitle;

        internal System.Windows.Controls.TextBlock IncineratorSubtitle;

        internal System.Windows.Controls.TextBlock IncineratorDetails;

        internal System.Windows.Controls.Button StartIncineratorbutton;

        internal System.Windows.Controls.Button ModifyIncineratorbutton;

        internal System.Windows.Controls.Button IncineratorSectionbutton_Copy;

        internal System.Windows.Controls.StackPanel IncineratorSection2;

        internal System.Windows.Controls.TextBlock IncineratorTitle1;

        internal System.Windows.Controls.TextBlock IncineratorSubtitle2;

        internal System.Windows.Controls.TextBlock IncineratorDetails1;

        internal System.Windows.Controls.Button StartIncineratorbutton1;

        internal System.Windows.Controls.Button ModifyIncineratorbutton1;

        internal System.Windows.Controls.Button ViewFilesIncineratorbutton;

        internal System.Windows.Controls.Button ViewIncFilesbutton;

        internal System.Windows.Controls.Grid IncineratorInstalledDialog;

        internal System.Windows.Controls.Border Transparentback;

        internal System.Windows.Controls.Border BorderContent;

        internal System.Windows.Controls.TextBlock IncineratorInstalledTitle;

        internal System.Windows.Controls.Button CloseDialogbutton;

        internal System.Windows.Controls.TextBlock IncineratorDialogTxt;

        private bool _contentLoaded;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ToolboxProtectView()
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
            System.Uri resourceLocater = new System.Uri("/SystemMechanic;component/src/c_/easytweaks/toolboxprotectview.xaml", System.UriKind.Relative);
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
                        this.HideDetails_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
                        break;
                    }
                case 2:
                    {
                        this.ProtectTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 3:
                    {
                        this.ProtectDescription = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 4:
                    {
                        this.ShowDetailsProtectbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 5:
                    {
                        this.HideDetailsProtectbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 6:
                    {
                        this.SystemShieldGrid = ((System.Windows.Controls.Grid)(target));
                        break;
                    }
                case 7:
                    {
                        this.SystemShieldSectionbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 8:
                    {
                        this.SystemShieldSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 9:
                    {
                        this.SystemShieldTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 10:
                    {
                        this.SystemShieldSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 11:
                    {
                        this.SystemShieldDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 12:
                    {
                        this.SystemShieldFolderbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 13:
                    {
                        this.SystemShieldFolderSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 14:
                    {
                        this.SystemShieldFolderSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 15:
                    {
                        this.SystemShieldFolderDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 16:
                    {
                        this.SystemShieldFilebutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 17:
                    {
                        this.SystemShieldFileSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 18:
                    {
                        this.SystemShieldFileSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 19:
                    {
                        this.SystemShieldFileDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 20:
                    {
                        this.SystemShieldConfigurebutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 21:
                    {
                        this.SystemShieldConfigureSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 22:
                    {
                        this.SystemShieldConfigureSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 23:
                    {
                        this.SystemShieldConfigureDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 24:
                    {
                        this.SystemShieldQuarantinebutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 25:
                    {
                        this.SystemShieldQuarantineSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 26:
                    {
                        this.SystemShieldQuarantineSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 27:
                    {
                        this.SystemShieldQuarantineDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 28:
                    {
                        this.SystemShieldHistorybutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 29:
                    {
                        this.SystemShieldHistorySection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 30:
                    {
                        this.SystemShieldHistorySubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 31:
                    {
                        this.SystemShieldHistoryDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 32:
                    {
                        this.DriveScrubberGrid = ((System.Windows.Controls.Grid)(target));
                        break;
                    }
                case 33:
                    {
                        this.DriveScrubberbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 34:
                    {
                        this.DriveScrubberSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 35:
                    {
                        this.DriveScrubberTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 36:
                    {
                        this.DriveScrubberSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 37:
                    {
                        this.DriveScrubberDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 38:
                    {
                        this.DriveScrubberBootUSBbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 39:
                    {
                        this.DriveScrubberBootUSBSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 40:
                    {
                        this.DriveScrubberBootUSBSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 41:
                    {
                        this.DriveScrubberBootUSBDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 42:
                    {
                        this.SecurityOptimizerSectionbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 43:
                    {
                        this.SecurityOptimizerSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 44:
                    {
                        this.SecurityOptimizerTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 45:
                    {
                        this.SecurityOptimizerSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 46:
                    {
                        this.SecurityOptimizerDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 47:
                    {
                        this.PrivacyShieldSectionbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 48:
                    {
                        this.PrivacyShieldSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 49:
                    {
                        this.PrivacyShieldTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 50:
                    {
                        this.PrivacyShieldSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 51:
                    {
                        this.PrivacyShieldDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 52:
                    {
                        this.IncineratorSectionbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 53:
                    {
                        this.IncineratorSection = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 54:
                    {
                        this.IncineratorTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 55:
                    {
                        this.IncineratorSubtitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 56:
                    {
                        this.IncineratorDetails = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 57:
                    {
                        this.StartIncineratorbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 58:
                    {
                        this.ModifyIncineratorbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 59:
                    {
                        this.IncineratorSectionbutton_Copy = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 60:
                    {
                        this.IncineratorSection2 = ((System.Windows.Controls.StackPanel)(target));
                        break;
                    }
                case 61:
                    {
                        this.IncineratorTitle1 = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 62:
                    {
                        this.IncineratorSubtitle2 = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 63:
                    {
                        this.IncineratorDetails1 = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 64:
                    {
                        this.StartIncineratorbutton1 = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 65:
                    {
                        this.ModifyIncineratorbutton1 = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 66:
                    {
                        this.ViewFilesIncineratorbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 67:
                    {
                        this.ViewIncFilesbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 68:
                    {
                        this.IncineratorInstalledDialog = ((System.Windows.Controls.Grid)(target));
                        break;
                    }
                case 69:
                    {
                        this.Transparentback = ((System.Windows.Controls.Border)(target));
                        break;
                    }
                case 70:
                    {
                        this.BorderContent = ((System.Windows.Controls.Border)(target));
                        break;
                    }
                case 71:
                    {
                        this.IncineratorInstalledTitle = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                case 72:
                    {
                        this.CloseDialogbutton = ((System.Windows.Controls.Button)(target));
                        break;
                    }
                case 73:
                    {
                        this.IncineratorDialogTxt = ((System.Windows.Controls.TextBlock)(target));
                        break;
                    }
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
