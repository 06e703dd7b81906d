/*
 * Supplies the bindable state for the dashboard's problems view within OverviewViewModel: counts,
 * status strings and image paths, tab and visibility flags, and the commands the view invokes.
 * Nearly every setter passes its new value to SetProperty with a property name looked up through
 * StringTable. The count setters clamp negatives to zero. The IsIssueTabVisible setter derives the
 * selected tab, the tab header and the recommendation flag from TotalProblems and
 * TotalRecommendations, so those counts need to be current before it is assigned.
 * ProblemsViewModel creates the command objects and subscribes to the reanalyze event.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SMCommon;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using talnenia.SDK.Interop;
using StringProtection;

namespace SystemMechanic.Dashboard
{
  public partial class OverviewViewModel : BindableBase
  {
    /// <summary>
    /// Count of recommendations; the setter is private, so only this class changes it.
    /// IsIssueTabVisible reads it to choose the header and whether recommendations show.
    /// </summary>
    public int TotalRecommendations
    {
      get
      {
        return this._totalRecommendations;
      }
      private set
      {
        // A negative input is stored as zero, so -2 becomes 0, and the greater-than-zero checks in
        // IsIssueTabVisible never see a negative count.
        if (value < 0)
          value = 0;
        // The property name given to SetProperty comes from StringTable, not a literal, so the
        // returned name has to match this property for bindings on it to refresh.
        this.SetProperty(ref this._totalRecommendations, value, StringTable.Get(3734));
      }
    }

    /// <summary>
    /// Text templates for the startup and stored-password notices; like most properties in this
    /// class, they can only be set from inside it.
    /// </summary>
    public string StringTemplateHPTunnecessaryDangerousStartup
    {
      get
      {
        return this._stringTemplateHPTunnecessaryDangerousStartup;
      }
      private set
      {
        this.SetProperty(ref this._stringTemplateHPTunnecessaryDangerousStartup, value, StringTable.Get(3778));
      }
    }

    public string StringTemplateStoredPasswordsDetected
    {
      get
      {
        return this._stringTemplateStoredPasswordsDetected;
      }
      private set
      {
        this.SetProperty(ref this._stringTemplateStoredPasswordsDetected, value, StringTable.Get(3870));
      }
    }

    public string StringTemplateStoredPasswordsDesc
    {
      get
      {
        return this._stringTemplateStoredPasswordsDesc;
      }
      private set
      {
        this.SetProperty(ref this._stringTemplateStoredPasswordsDesc, value, StringTable.Get(3948));
      }
    }

    public string StringTemplateHPTpotentiallyUnwantedStartup
    {
      get
      {
        return this._stringTemplateHPTpotentiallyUnwantedStartup;
      }
      private set
      {
        this.SetProperty(ref this._stringTemplateHPTpotentiallyUnwantedStartup, value, StringTable.Get(4018));
      }
    }

    public string TotalRecommendationsText
    {
      get
      {
        return this._totalRecommendationsText;
      }
      private set
      {
        this.SetProperty(ref this._totalRecommendationsText, value, StringTable.Get(4108));
      }
    }

    public bool IsIssueTabVisible
    {
      get
      {
        return this._isIssueTabVisible;
      }
      private set
      {
        // The field is written directly rather than through SetProperty, so the derived state
        // below is recomputed and the change is raised on every assignment, even when the value is
        // unchanged.
        this._isIssueTabVisible = value;
        // True selects tab index 2 and false selects index 1, whatever the counts are.
        this.SelectedTabIndex = this._isIssueTabVisible ? 2 : 1;
        // Cleared first, so the flag ends true only when both problems and recommendations are
        // present.
        this.IsRecommendationVisible = false;
        // With TotalProblems 3 and TotalRecommendations 2, the header becomes Issues and
        // recommendations show. With 0 and 2, the header becomes Recommendations and the flag
        // stays false. With 0 and 0, the header keeps its previous text.
        if (this.TotalProblems > 0L)
        {
          this.IssueTabHeaderText = talnenia.Resources.Resources.Resources.Issues;
          if (this.TotalRecommendations > 0)
            this.IsRecommendationVisible = true;
        }
        else if (this.TotalRecommendations > 0)
          this.IssueTabHeaderText = talnenia.Resources.Resources.Resources.Recommendations;
        // Raised last, after the derived properties above have sent their own notifications.
        this.OnPropertyChanged(() => this.IsIssueTabVisible);
      }
    }

    public bool IsRecommendationVisible
    {
      get
      {
        return this._isRecommendationVisible;
      }
      private set
      {
        this.SetProperty(ref this._isRecommendationVisible, value, StringTable.Get(4160));
      }
    }

    public string IssueTabHeaderText
    {
      get
      {
        return this._issueTabHeaderText;
      }
      private set
      {
        this.SetProperty(ref this._issueTabHeaderText, value, StringTable.Get(4210));
      }
    }

    public int SelectedTabIndex
    {
      get
      {
        return this._selectedTabIndex;
      }
      private set
      {
        this.SetProperty(ref this._selectedTabIndex, value, StringTable.Get(4250));
      }
    }

    public int SelectedScanTabIndex
    {
      get
      {
        return this._selectedScanTabIndex;
      }
      private set
      {
        this.SetProperty(ref this._selectedScanTabIndex, value, StringTable.Get(4286));
      }
    }

    public int StartupOptimizerIssueCount
    {
      get
      {
        return this._startupOptimizerIssueCount;
      }
      private set
      {
        // Same clamping as TotalRecommendations: a negative count is stored as zero.
        if (value < 0)
          value = 0;
        this.SetProperty(ref this._startupOptimizerIssueCount, value, StringTable.Get(4330));
      }
    }

    public int StoredPasswordsCount
    {
      get
      {
        return this._storedPasswordsCount;
      }
      private set
      {
        // A negative stored-password count is also stored as zero.
        if (value < 0)
          value = 0;
        this.SetProperty(ref this._storedPasswordsCount, value, StringTable.Get(4386));
      }
    }

    public int StartupOptimizerPotentialIssueCount
    {
      get
      {
        return this._startupOptimizerPotentialIssueCount;
      }
      private set
      {
        // A negative potential-issue count is stored as zero too.
        if (value < 0)
          value = 0;
        this.SetProperty(ref this._startupOptimizerPotentialIssueCount, value, StringTable.Get(4430));
      }
    }

    /// <summary>
    /// The status text, its colour and the background and gauge image paths are all kept as plain
    /// strings and handed to the view as they are.
    /// </summary>
    public string StatusText
    {
      get
      {
        return this._statusText;
      }
      private set
      {
        this.SetProperty(ref this._statusText, value, StringTable.Get(4504));
      }
    }

    public string StatusTextColor
    {
      get
      {
        return this._statusTextColor;
      }
      private set
      {
        this.SetProperty(ref this._statusTextColor, value, StringTable.Get(4528));
      }
    }

    public string StatusBackgroundImagePath
    {
      get
      {
        return this._statusBackgroundImagePath;
      }
      private set
      {
        this.SetProperty(ref this._statusBackgroundImagePath, value, StringTable.Get(4562));
      }
    }

    public string BoostStatusHeading
    {
      get
      {
        return this._boostStatusHeading;
      }
      private set
      {
        this.SetProperty(ref this._boostStatusHeading, value, StringTable.Get(4616));
      }
    }

    public string StatusGaugeImagePath
    {
      get
      {
        return this._statusGaugeImagePath;
      }
      private set
      {
        this.SetProperty(ref this._statusGaugeImagePath, value, StringTable.Get(4656));
      }
    }

    /// <summary>
    /// The setter is public, unlike most properties above, so code outside this class can toggle
    /// it.
    /// </summary>
    public bool IsProgressVisible
    {
      get
      {
        return this._isProgressVisible;
      }
      set
      {
        this.SetProperty(ref this._isProgressVisible, value, StringTable.Get(4700));
        // Once SetProperty has stored the value, its negation is pushed into IsProgressNotVisible
        // so the two stay opposite. Setting IsProgressNotVisible directly does not update
        // IsProgressVisible.
        this.IsProgressNotVisible = !this.IsProgressVisible;
      }
    }

    public bool IsProgressNotVisible
    {
      get
      {
        return this._isProgressNotVisible;
      }
      set
      {
        this.SetProperty(ref this._isProgressNotVisible, value, StringTable.Get(4738));
        this._isProgressNotVisible = value;
      }
    }

    public bool IsFirstTimeUse
    {
      get
      {
        return this._isFirstTimeUse;
      }
      set
      {
        this.SetProperty(ref this._isFirstTimeUse, value, StringTable.Get(4782));
      }
    }

    public string ActionText
    {
      get
      {
        return this._actionText;
      }
      set
      {
        this.SetProperty(ref this._actionText, value, StringTable.Get(4814));
      }
    }

    public talnenia.Infrastructure.ActiveCareViewModel ActiveCareVM
    {
      get
      {
        return this._activeCareVM;
      }
      set
      {
        this.SetProperty(ref this._activeCareVM, value, StringTable.Get(4838));
      }
    }

    public string ReactivateText
    {
      get
      {
        return this._reactivateText;
      }
      set
      {
        this.SetProperty(ref this._reactivateText, value, StringTable.Get(4866));
      }
    }

    /// <summary>
    /// Assigning a new collection raises a change notification; adding or removing items is
    /// reported by the ObservableCollection itself.
    /// </summary>
    public ObservableCollection<ToolModelBase> Tools
    {
      get
      {
        return this._tools;
      }
      set
      {
        this.SetProperty(ref this._tools, value, StringTable.Get(4898));
      }
    }

    public HomePageTool HomePageTool
    {
      get
      {
        return this._homePageTool;
      }
      set
      {
        this.SetProperty(ref this._homePageTool, value, StringTable.Get(4912));
      }
    }

    public string HintContent
    {
      get
      {
        return this._hintContent;
      }
      set
      {
        this.SetProperty(ref this._hintContent, value, StringTable.Get(4940));
      }
    }

    /// <summary>
    /// Although its name resembles a constructor, this is an ordinary method. It creates each
    /// command for the problems view, each one delegating to a click or wizard handler, and
    /// subscribes AnalyzeSelectedTool to ReanalyzeSelectedToolEvent. Calling it again creates new
    /// command objects and adds another subscription.
    /// </summary>
    public void ProblemsViewModel()
    {
      this.RepairCommand = new DelegateCommand(() => this.RepairClick());
      this.HideOKCommand = new DelegateCommand(() => this.HideOKClick());
      this.HideCancelCommand = new DelegateCommand(() => this.HideCancelClick());
      this.FixNowCommand = new DelegateCommand(() => this.FixNowClick());
      this.ActivateNowCommand = new DelegateCommand(() => this.ActivateNowClick());
      this.ReactivateNowCommand = new DelegateCommand(() => this.ReactivateNowClick());
      this.AddTimeCommand = new DelegateCommand(() => this.AddTimeClick());
      this.StartTrialButtonCommand = new DelegateCommand(() => this.StartTrialClick());
      this.RepairToolCommand = new DelegateCommand(() => this.RepairToolClick());
      this.DontRepairToolCommand = new DelegateCommand(() => this.DontRepairToolClick());
      this.SummaryCloseCommand = new DelegateCommand(() => this.SummaryCloseClick());
      // These generic commands pass the view's command parameter on as a nullable ToolEnum, so
      // RepairSelectedTool and StartToolWizard receive null when no parameter is bound.
      this.RepairSelectedToolCommand = new DelegateCommand<ToolEnum?>(new Action<ToolEnum?>(this.RepairSelectedTool));
      this.StartWizardCommand = new DelegateCommand<ToolEnum?>(new Action<ToolEnum?>(this.StartToolWizard));
      // Here the parameter is a nullable int and is passed straight to StartupOptimizerWizard.
      this.StartupOptimizerWizardCommand = new DelegateCommand<int?>(new Action<int?>(this.StartupOptimizerWizard));
      this.ActiveCareViewCommand = new DelegateCommand(() => this.ActiveCareView());
      this.LiveBoostViewCommand = new DelegateCommand(() => this.LiveBoostView());
      this.InternetJunkCannotCleanOverlayOKButtonCommand = new DelegateCommand(() => this.InternetJunkCannotCleanOverlayOKButtonClick());
      this.HistoryCommand = new DelegateCommand(() => this.HistoryCommandClick());
      this.PrivacyShieldWizardCommand = new DelegateCommand(() => this.PrivacyShieldWizardCommandClick());
      this.PCStatusCommand = new DelegateCommand(() => this.PCStatusCommandClick());
      this.InstallSystemShieldCommand = new DelegateCommand(() => this.InstallSSClick());
      this.LearnAboutAVCommand = new DelegateCommand(() => this.LearnAboutAVClick());
      this.DisableRTPMoreInfoCommand = new DelegateCommand(() => this.DisableRTPMoreInfoClick());
      this.UpdateAVDefsCommand = new DelegateCommand(() => this.UpdateAVDefsClick());
      this.NavToAVScreenCommand = new DelegateCommand(() => this.NavToAVScreenClick());
      this.LicenseAbusedOKCommand = new DelegateCommand(() => this.LicenseAbusedOKClick());
      this.QuickScanCommand = new DelegateCommand(() => this.QuickScanClick());
      this.DeepScanCommand = new DelegateCommand(() => this.DeepScanClick());
      // UpgradeTimeCommand runs the same handler as AddTimeCommand, so both buttons behave the
      // same.
      this.UpgradeTimeCommand = new DelegateCommand(() => this.AddTimeClick());
      this.OpenPrivacyGuardianViewCommand = new DelegateCommand(() => this.OpenPrivacyGuardianViewClick());
      this.OpenByPasssViewCommand = new DelegateCommand(() => this.OpenByPasssViewClick());
      this.OpenMKViewCommand = new DelegateCommand(() => this.OpenMKViewClick());
      this.PurchaseSMUDCommand = new DelegateCommand(() => this.PurchaseSMUDClick());
      this.OpenProductComparisonPageCommand = new DelegateCommand(() => this.OpenProductComparisonPageClick());
      // Each ReanalyzeSelectedToolEvent published with an int payload is delivered to
      // AnalyzeSelectedTool.
      this._eventAggregator.GetEvent<ReanalyzeSelectedToolEvent>().Subscribe(new Action<int>(this.AnalyzeSelectedTool));
    }

    /// <summary>
    /// The command properties raise no change notification, so a command replaced after the view
    /// has bound to it is not picked up by that binding.
    /// </summary>
    public ICommand RepairCommand
    {
      get
      {
        return this._repairCommand;
      }
      set
      {
        this._repairCommand = value;
      }
    }

    public ICommand FixNowCommand
    {
      get
      {
        return this._fixNowCommand;
      }
      set
      {
        this._fixNowCommand = value;
      }
    }

    public ICommand ActivateNowCommand
    {
      get
      {
        return this._activateNowCommand;
      }
      set
      {
        this._activateNowCommand = value;
      }
    }

    public ICommand ReactivateNowCommand
    {
      get
      {
        return this._reactivateNowCommand;
      }
      set
      {
        this._reactivateNowCommand = value;
      }
    }

    /// <summary>
    /// Like the other command properties, it keeps whatever ProblemsViewModel last assigned unless
    /// other code sets it through this public setter.
    /// </summary>
    public ICommand AddTimeCommand
    {
      get
      {
        return this._addTimeCommand;
      }
      set
      {
        this._addTimeCommand = value;
      }
    }
  }
}
