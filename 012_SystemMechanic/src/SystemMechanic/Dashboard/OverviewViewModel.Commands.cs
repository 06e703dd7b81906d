/*
 * Holds the overview dashboard's command properties and the private handlers behind them, as one
 * part of a partial view model. Most handlers do one of three things. Some switch screens by
 * passing AppContext.DisplayView a ViewContext made from two StringTable texts, a Prism event from
 * EventAggregator and an integer. Some open an EntitlementController URL in the default browser.
 * Others publish an event through EventAggregator. A few only change state the class shares, such
 * as InternetJunkCannotCleanOverlayVisibility, IsHideDialogVisible or AvailableTools.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using talnenia.Controller;
using talnenia.Common;
using talnenia.Infrastructure;
using SMCommon;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using talnenia.SDK.Interop;
using StringProtection;
using System.Reflection;
using System.Security.Principal;

namespace SystemMechanic.Dashboard
{
    public partial class OverviewViewModel : BindableBase
    {
        /// <summary>
        /// Every command is an auto-property with a public setter, so it holds whatever ICommand
        /// was last assigned to it.
        /// </summary>
        public ICommand HideOKCommand
        {
            get; set;
        }
        public ICommand HideCancelCommand
        {
            get; set;
        }
        public ICommand RepairToolCommand
        {
            get;
            set;
        }
        public ICommand DontRepairToolCommand
        {
            get;
            set;
        }
        public ICommand SummaryCloseCommand
        {
            get;
            set;
        }
        public ICommand RepairSelectedToolCommand
        {
            get;
            set;
        }

        public ICommand StartWizardCommand
        {
            get; set;
        }

        public ICommand StartupOptimizerWizardCommand
        {
            get; set;
        }

        public ICommand ActiveCareViewCommand
        {
            get; set;
        }

        public ICommand LiveBoostViewCommand
        {
            get; set;
        }

        public ICommand InternetJunkCannotCleanOverlayOKButtonCommand { get; set; }   

        public ICommand HistoryCommand
        {
            get;
            set;
        }

        public ICommand PrivacyShieldWizardCommand { get; set; }

        public ICommand PCStatusCommand { get; set; }
        public ICommand InstallSystemShieldCommand { get; set; }

        public ICommand LearnAboutAVCommand
        {
            get; set;
        }

        public ICommand DisableRTPMoreInfoCommand
        {
            get; set;
        }

        public ICommand UpdateAVDefsCommand
        {
            get; set;
        }

        public ICommand NavToAVScreenCommand { get; set; }

        public ICommand LicenseAbusedOKCommand { get; set; }  
      
        public ICommand QuickScanCommand
        {
            get;
            set;
        }

        public ICommand DeepScanCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Only lowers the overlay flag; nothing else about the internet-junk state is reset here.
        /// </summary>
        private void InternetJunkCannotCleanOverlayOKButtonClick()
        {
            InternetJunkCannotCleanOverlayVisibility = false;
        }

        public ICommand StartTrialButtonCommand
        {
            get; set;
        }

        public ICommand OpenPrivacyGuardianViewCommand
        {
            get; set;
        }
        
        public ICommand OpenByPasssViewCommand
        {
            get; set;
        }

        public ICommand OpenMKViewCommand
        {
            get; set;
        }

        public ICommand PurchaseSMUDCommand
        {
            get;
            set;
        }

        public ICommand OpenProductComparisonPageCommand
        {
            get; set;
        }
        public ICommand UpgradeTimeCommand
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike the other DisplayView handlers, this one passes an empty second text. Its
        /// trailing integer is 1, where the privacy guardian and bypass views pass 0.
        /// </summary>
        private void PrivacyShieldWizardCommandClick()
        {
            AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(4966),
                       "",
                       EventAggregator.GetEvent<PrivacyShieldSelectedEvent>(), 1),
                   true);
        }

        /// <summary>
        /// Builds the view context in the same order as the other navigation handlers: first text,
        /// second text, selection event, integer. All of them pass true to DisplayView.
        /// </summary>
        private void OpenPrivacyGuardianViewClick()
        {
            AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(1668),
                       StringTable.Get(1728),
                       EventAggregator.GetEvent<PrivacyGuardianDashboardSelectedEvent>(), 0),
                   true);
        }

        private void OpenByPasssViewClick()
        {
            AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(1758),
                       StringTable.Get(1784),
                       EventAggregator.GetEvent<ByePassSelectedEvent>(), 0),
                   true);
        }

        /// <summary>
        /// Which view opens depends on AppContext.SharedContext.IsMKScanStarted. Before a scan, it
        /// opens the view tied to MalwareKillerSelectedEvent. Once a scan has started, it uses
        /// MalwareKillerScanSelectedEvent and a different first text. The second text and the
        /// integer 0 stay the same in both branches.
        /// </summary>
        private void OpenMKViewClick()
        {
            if (!AppContext.SharedContext.IsMKScanStarted)
                AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(1600),
                       StringTable.Get(1638),
                       EventAggregator.GetEvent<MalwareKillerSelectedEvent>(), 0),
                   true);
            else
                AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(5004),
                       StringTable.Get(1638),
                       EventAggregator.GetEvent<MalwareKillerScanSelectedEvent>(), 0),
                   true);
        }

        /// <summary>
        /// The URL is built from a StringTable entry plus the active product's serial number, so
        /// ActiveProduct must be non-null here.
        /// </summary>
        private void PurchaseSMUDClick()
        {
            string URL = EntitlementController.GetUrl(StringTable.Get(5050), EntitlementController.ActiveProduct.SerialNumber);
            CommonUtil.StartBrowserProcess(URL, WebBrowsers.Default);
        }

        private void OpenProductComparisonPageClick()
        {
            // Uses the same URL builder as the purchase handler, but passes an empty serial
            // instead of the active product's.
            string URL = EntitlementController.GetUrl(StringTable.Get(5126), "");
            CommonUtil.StartBrowserProcess(URL, WebBrowsers.Default);
        }
        /// <summary>
        /// Always repairs with ToolEnum.Repair, whichever tool is selected.
        /// </summary>
        private void RepairClick()
        {
            StartRepair(ToolEnum.Repair);
        }

        private void RepairSelectedTool(ToolEnum? toolId)
        {
            // Reading toolId.Value throws InvalidOperationException when the command parameter is
            // null, so callers must always pass a tool.
            StartRepair(toolId.Value);
        }

        private void StartToolWizard(ToolEnum? toolId)
        {
            // Publishes the tool as its integer value; a null toolId throws before anything is
            // published.
            EventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)toolId.Value);
        }

        /// <summary>
        /// Replaces AvailableTools with a one-element array before calling AnalyzeNowClick, so the
        /// earlier list is discarded rather than merged. For example, toolId 3 yields { (ToolEnum)3
        /// }. The cast accepts any int, even one that matches no defined enum member.
        /// </summary>
        private void AnalyzeSelectedTool(int toolId)
        {
            ToolEnum toolEnum = (ToolEnum)toolId;
            ToolEnum[] newAvailableTools = { toolEnum };
            AvailableTools = newAvailableTools;
            AnalyzeNowClick();
        }

        private void StartupOptimizerWizard(int? id)
        {
            // The optional id is passed through as the view context's integer; a null id throws
            // when Value is read.
            AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(5202),
                       StringTable.Get(5214),
                       EventAggregator.GetEvent<StartupOptimizerSelectedEvent>(), id.Value),
                   true);
        }

        private void ActiveCareView()
        {
            AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(5246),
                       StringTable.Get(5264),
                       EventAggregator.GetEvent<ActiveCareSelectedEvent>(), 4),
                   true);
        }

        private void LiveBoostView()
        {
            AppContext.DisplayView(
                   new ViewContext(
                       StringTable.Get(5286),
                       StringTable.Get(5304),
                       EventAggregator.GetEvent<LBRealTimeSelectedEvent>(), 11),
                   true);
        }

        /// <summary>
        /// The stored email decides the path. A null or empty email falls through to the activation
        /// logic. Otherwise it opens the add-time link with an empty argument.
        /// </summary>
        private void FixNowClick()
        {
            String email = EntitlementController.EmailAddress;
            if (String.IsNullOrEmpty(email))
            {
                ActivateNowClick();
            }
            else
            {
                CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""), WebBrowsers.Default);
            }
        }

        private void ActivateNowClick()
        {
            // Publishes ActivationAvailable when the product is expired, or when email activation
            // is on but no serial number is stored. Every other case publishes ActiveNow.
            if ((EntitlementController.SystemMechanic.State == ComponentState.Expired)
                || (EntitlementController.IsEmailActivation && String.IsNullOrEmpty(EntitlementController.SerialNumber)))
            {
                EventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.ActivationAvailable);
            }
            else
            {
                //enter serial number
                EventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.ActiveNow);
            }
        }
        /// <summary>
        /// Opens the same add-time link as FixNowClick's email branch, without checking the email
        /// first.
        /// </summary>
        private void ReactivateNowClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""), WebBrowsers.Default);
        }

        /// <summary>
        /// Does the same as ReactivateNowClick; both open the add-time link with an empty argument.
        /// </summary>
        private void AddTimeClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""), WebBrowsers.Default);
        }
        /// <summary>
        /// Publishes the same action as ActivateNowClick's expired branch, but unconditionally,
        /// without checking entitlement state.
        /// </summary>
        private void StartTrialClick()
        {
            EventAggregator.GetEvent<ABControllerActionEvent>().Publish(ABControllerAction.ActivationAvailable);
        }
        /// <summary>
        /// Only hides the dialog. Unlike the OK path, it makes no other change in this code.
        /// </summary>
        private void HideCancelClick()
        {
            IsHideDialogVisible = false;
        }
    }
}
