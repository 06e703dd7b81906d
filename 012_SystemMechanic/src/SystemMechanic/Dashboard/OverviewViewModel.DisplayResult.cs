/*
 * Turns the latest scan results in CurrentToolResult into the dashboard's bound state: problem and
 * recommendation counts, which tools are shown and selected, upgrade or reactivation prompts, and
 * one of four health states. It first resets counters and applies entitlement and saved-result
 * checks for the companion security components. It then walks each tool result in a fixed order,
 * counting a tool only when its gate flag is still set and its data crosses that tool's threshold,
 * and adds its HealthScore to a running total. Follow-up UI work is queued on the application
 * dispatcher and analysis tracking runs on the thread pool. A busy flag makes overlapping calls
 * return at once.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Logging;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SystemMechanic.Dashboard
{
    public partial class OverviewViewModel : SMCommon.BindableBase
    {
        #region Methods
        /// <summary>
        /// Lets make sure that SSIS and/or SMBP are set regardless of installation
        /// when we looking at AV/Registered
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayResult()
        {
            // Re-entrancy guard: while a pass is running, any further call returns without doing
            // anything, and the flag is cleared only at the very end of the method.
            if (c_DisplayResultBusy) return;
            // With no scan result or no tool list there is nothing to display, and none of the
            // state below is reset.
            if (CurrentToolResult == null || CurrentToolResult.Tools == null) return;

            c_DisplayResultBusy = true;
            IsHintsVisible = false;
            bool useSaved = false;
            // These thresholds are shared by the Internet and Windows cleaners: a cleaner counts
            // only with more than 20 items and SpaceOccupied of at least 5242880 (5 × 1024 ×
            // 1024). For example, 21 items with 5242880 qualify, while 20 items never do, whatever
            // the space.
            int internetItems = 20;
            long internetSpace = 5242880L;
            // repairSMUD sums only the two cleaners' health scores so they can be capped together;
            // issueCountSMUD counts the tools that later decide between the upgrade, reactivate
            // and repair prompts.
            long repairSMUD = 0;
            long totalHealthScore = 0;
            int issueCountSMUD = 0;
            IsFreeToUpgrade = false;
            c_DisplayResultDataCount = 0;

            // Counters start from zero on every pass and each tool section below adds to them.
            TotalProblems = 0;
            IsUnknownState = true;
            TotalRecommendations = 0;

            // Every tool in the result goes through the saved-result check and home-page hiding;
            // useSaved is only a scratch value here and is reassigned many times later.
            foreach (var tool in CurrentToolResult.Tools)
            {
                if (tool == null) continue;
                if (tool != null)
                {
                    useSaved = UseSavedToolResult((int)tool.ToolID);
                    HideHomePageTools((int)tool.ToolID, useSaved);
                }
            }

            // Tool ID 8050 is checked whether or not it appears in the tool list, and the Startup
            // Optimizer section checks it again.
            useSaved = UseSavedToolResult(8050);
            HideHomePageTools(8050, useSaved);

            // The installed flags of the three companion components are reset so that only the
            // checks below can set them on this pass.
            IsPrivacyGuardianInstalled = false;
            IsPrivacyGuardianFreeInstalled = false;

            IsMKInstalled = false;
            IsMKFreeInstalled = false;

            IsByePassFreeInstalled = false;
            IsByePassInstalled = false;

            StartTrialButtonVisible = false;

            // Treat as meaning: is licensed for full !trial! SMUD product
            // Could be a limited product
            if (EntitlementController.ShowSMUDRecommendation)
            {
                // The product is full only when all three components are Licensed; Activated alone
                // does not qualify. IsFullSMUDProduct is only ever set true in this method, so
                // otherwise it keeps its previous value.
                if (EntitlementController.ByePass.State == ComponentState.Licensed &&
                    EntitlementController.PrivacyGuardian.State == ComponentState.Licensed &&
                    EntitlementController.MalwareKiller.State == ComponentState.Licensed)
                {
                    IsFullSMUDProduct = true;
                }
            }
            else
            {
                // When no SMUD recommendation applies, the product is treated as full without
                // checking any component.
                IsFullSMUDProduct = true;
            }

            // Treat as either held or no PG
            if (!UseSavedToolResult(570) &&
                !UseSavedToolResult(571))
            {
                // A saved result for either ID 570 or 571 skips this block and leaves both Privacy
                // Guardian flags false. Licensed is checked before Activated, so a licensed
                // component never shows as the free variant.
                if (EntitlementController.ShowPGRecommendation &&
                    EntitlementController.PrivacyGuardian.State == ComponentState.Licensed)
                {
                    ++TotalRecommendations;
                    IsPrivacyGuardianInstalled = true;
                    IsPrivacyGuardianFreeInstalled = false;
                }
                // Could be trial
                else if (EntitlementController.ShowPGFreeRecommendation &&
                    EntitlementController.PrivacyGuardian.State == ComponentState.Activated)
                {
                    ++TotalRecommendations;
                    IsPrivacyGuardianInstalled = false;
                    IsPrivacyGuardianFreeInstalled = true;
                }
            }

            // Treat as either held or no MK
            if (!UseSavedToolResult(580) &&
                !UseSavedToolResult(581))
            {
                // Same pattern for Malware Killer with saved IDs 580 and 581: Licensed sets the
                // full flag, Activated with a free recommendation sets the free flag, and either
                // adds one recommendation.
                if (EntitlementController.ShowMKRecommendation &&
                    EntitlementController.MalwareKiller.State == ComponentState.Licensed)
                {
                    ++TotalRecommendations;
                    IsMKInstalled = true;
                    IsMKFreeInstalled = false;
                }
                else if (EntitlementController.ShowMKFreeRecommendation &&
                    EntitlementController.MalwareKiller.State == ComponentState.Activated)
                {
                    ++TotalRecommendations;
                    IsMKInstalled = false;
                    IsMKFreeInstalled = true;
                }
            }

            // Treat as either held or no BP
            if (!UseSavedToolResult(295) &&
                !UseSavedToolResult(296))
            {
                // Same pattern for ByePass with saved IDs 295 and 296.
                if (EntitlementController.ShowBPRecommendation &&
                    EntitlementController.ByePass.State == ComponentState.Licensed)
                {
                    ++TotalRecommendations;
                    IsByePassInstalled = true;
                    IsByePassFreeInstalled = false;
                }
                else if (EntitlementController.ShowBPFreeRecommendation &&
                    EntitlementController.ByePass.State == ComponentState.Activated)
                {
                    ++TotalRecommendations;
                    IsByePassInstalled = false;
                    IsByePassFreeInstalled = true;
                }
            }

            // Treat as not held
            if (EntitlementController.ShowSSRecommendation)
            {
                // System Shield counts as installed from a saved result for ID 540 or from the
                // live antivirus check, and a recommendation is added only when it is not
                // installed.
                if (EntitlementController.IsSystemShield)
                {
                    if (UseSavedToolResult(540))
                    {
                        IsSystemShieldInstalled = true;
                    }
                    else
                    {
                        IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
                    }

                    if (IsSystemShieldInstalled == false)
                    {
                        ++TotalRecommendations;
                    }

                    // AVDefsUptodate is only forced true by a saved result for ID 542; otherwise
                    // it keeps its existing value, which the health override near the end reads.
                    if (UseSavedToolResult(542))
                    {
                        AVDefsUptodate = true;
                    }

                    // Ticket 36719 - Endpoint Security (Security Center) - Recommend that Additional Antivirus be uninstalled
                    if (UseSavedToolResult(543))
                    {
                        // A saved result for ID 543 hides the multiple-antivirus warning;
                        // otherwise a non-empty conflict list raises it, and an empty list leaves
                        // MultipleAVsFound unchanged.
                        MultipleAVsFound = false;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ListOfConflictingAVs))
                        {
                            MultipleAVsFound = true;
                        }
                    }
                }
            }
            else
            {
                // Without a System Shield recommendation it is treated as installed, so no
                // recommendation is counted; the out-of-date-definitions override at the end can
                // still apply when IsSystemShield is true.
                IsSystemShieldInstalled = true;
            }
            // Any exception in the tool sections is logged and the rest of this block is skipped;
            // the steps after the catch still run, so the counts reflect only the sections that
            // completed.
            try
            {
                ToolSelected(ToolEnum.Services, false);

               if (CurrentToolResult.Tools[ToolEnum.InternetCleaner] != null)
                {
                    // Each tool result starts selected only when repair is allowed; the sections
                    // below clear the selection again whenever the tool is not counted.
                    InternetCleaner = (InternetCleanerToolResult)CurrentToolResult.Tools[ToolEnum.InternetCleaner];
                    InternetCleaner.IsSelected = IsRepairAllowed;
                    if (InternetCleaner.Action != ActionEnum.Warning
                     && InternetCleaner.SpaceOccupied >= internetSpace
                     && InternetCleaner.ItemsFound > internetItems)
                    {
                        // c_ToolRun_Started limits the browser dialog to the first display after a
                        // run, since it is reset below. On this path IsInternetCleaner is cleared,
                        // so the counting check further down sends the cleaner to its deselect
                        // branch.
                        if (c_ToolRun_Started)
                        {
                            ProcessInternetCleaner internetCleanerDlg = new ProcessInternetCleaner();
                            internetCleanerDlg.m_model = this;
                            IsInternetCleaner = false;
                            internetCleanerDlg.CanShowProcessInternetCleanerDlg = false;
                            // The browser list is created on first use; an existing list is
                            // cleared later through the application dispatcher at Background
                            // priority, not immediately.
                            if (BrowsersItems == null)
                            {
                                BrowsersItems = new ObservableCollection<BrowserItem>();
                            }
                            else
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                    new Action(() => {
                                        BrowsersItems.Clear();
                                    }));
                            }
                            // Each browser reported as running adds an entry and enables the
                            // dialog; with none running, CanShowProcessInternetCleanerDlg stays
                            // false.
                            if (InternetCleaner.IsChromeRunning)
                            {
                                internetCleanerDlg.CanShowProcessInternetCleanerDlg = true;
                                AddBrowserItem(ApplicationResx.InternetCleaner_Browser_Chrome);
                            }
                            if (InternetCleaner.IsFirefoxRunning)
                            {
                                internetCleanerDlg.CanShowProcessInternetCleanerDlg = true;
                                AddBrowserItem(ApplicationResx.InternetCleaner_Browser_Firefox);

                            }
                            if (InternetCleaner.IsIERunning)
                            {
                                internetCleanerDlg.CanShowProcessInternetCleanerDlg = true;
                                AddBrowserItem(ApplicationResx.InternetCleaner_Browser_IE);

                            }
                            if (InternetCleaner.IsOperaRunning)
                            {
                                internetCleanerDlg.CanShowProcessInternetCleanerDlg = true;
                                AddBrowserItem(ApplicationResx.InternetCleaner_Browser_Opera);

                            }
                            // The dialog is queued on the dispatcher unless the user chose not to
                            // be prompted again.
                            if (!InternetJunkCannotCleanOverlayDontPromptAgainChecked)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                    new Action(() => {
                                        internetCleanerDlg.ShowProcessInternetCleanerDlg();
                                    }));
                            }                            
                            c_ToolRun_Started = false;
                        }
                    }
                    else
                    {
                        // Below the thresholds or in Warning state the cleaner is hidden and not
                        // counted.
                        IsInternetCleaner = false;
                    }
                    // A counted cleaner adds all its items to TotalProblems and its health score
                    // to the capped cleaner subtotal. ToolSelected is attached only when
                    // OnItemSelection has no handler, so repeated passes do not stack handlers.
                    if (InternetCleaner?.ItemsFound > 0 && IsInternetCleaner)
                    {
                        if (InternetCleaner.OnItemSelection == null)
                        {
                            InternetCleaner.OnItemSelection += ToolSelected;
                        }

                        TotalProblems += InternetCleaner.ItemsFound;
                        repairSMUD += InternetCleaner.HealthScore;
                        issueCountSMUD++;
                        c_DisplayResultDataCount++;
                    }
                    else
                    {
                        if (InternetCleaner != null)
                            InternetCleaner.IsSelected = false;
                        IsInternetCleaner = false;
                    }
                }
                else
                {
                    IsInternetCleaner = false;
                }

                if (CurrentToolResult.Tools[ToolEnum.WindowsCleaner] != null)
                {
                    // Windows Cleaner uses the same thresholds as the Internet Cleaner but has no
                    // dialog path. Like the other gate flags in these sections, IsWindowsCleaner
                    // is only cleared here and never set true, so a hidden tool stays hidden until
                    // set elsewhere.
                    WindowsCleaner = CurrentToolResult.Tools[ToolEnum.WindowsCleaner];
                    WindowsCleaner.IsSelected = IsRepairAllowed;
                    if (WindowsCleaner.Action == ActionEnum.Warning
                     || WindowsCleaner.SpaceOccupied < internetSpace
                     || WindowsCleaner.ItemsFound <= internetItems)
                    {
                        IsWindowsCleaner = false;
                    }
                    if (WindowsCleaner?.ItemsFound > 0 && IsWindowsCleaner)
                    {
                        if (WindowsCleaner.OnItemSelection == null)
                        {
                            WindowsCleaner.OnItemSelection += ToolSelected;
                        }
                        TotalProblems += WindowsCleaner.ItemsFound;
                        repairSMUD += WindowsCleaner.HealthScore;
                        issueCountSMUD++;
                        c_DisplayResultDataCount++;
                    }
                    else
                    {
                        if (WindowsCleaner != null)
                            WindowsCleaner.IsSelected = false;
                        IsWindowsCleaner = false;
                    }
                }
                else
                {
                    IsWindowsCleaner = false;
                }

                // The two cleaners together add at most 6 to the health total. For example, scores
                // 4 and 5 give repairSMUD 9, which adds 6, while scores 2 and 3 add 5.
                if (repairSMUD > 6)
                {
                    totalHealthScore += 6;
                }
                else
                {
                    totalHealthScore += repairSMUD;
                }

                // Registry cleaning needs both a result and the IsRegistryCleanup entitlement, and
                // its health score is added uncapped.
                if (CurrentToolResult.Tools[ToolEnum.RegCleaner] != null && 
                    EntitlementController.IsRegistryCleanup)
                {
                    RegCleaner = CurrentToolResult.Tools[ToolEnum.RegCleaner];
                    RegCleaner.IsSelected = IsRepairAllowed;
                    if (RegCleaner.Action == ActionEnum.Warning
                        || RegCleaner.ItemsFound == 0)
                    {
                        IsRegistryTuner = false;
                    }
                    if (RegCleaner?.ItemsFound > 0 && IsRegistryTuner)
                    {
                        if (RegCleaner.OnItemSelection == null)
                        {
                            RegCleaner.OnItemSelection += ToolSelected;
                        }
                        TotalProblems += RegCleaner.ItemsFound;
                        totalHealthScore += RegCleaner.HealthScore;
                        issueCountSMUD++;
                        c_DisplayResultDataCount++;
                    }
                    else
                    {
                        if (RegCleaner != null)
                            RegCleaner.IsSelected = false;
                        IsRegistryTuner = false;
                    }
                }
                else
                {
                    IsRegistryTuner = false;
                }

                if (CurrentToolResult.Tools[ToolEnum.StartupOptimizer] != null)
                {
                    // Startup Optimizer adds only recommendations, never problems or health score;
                    // it is considered when either its issue flag or its recommendation flag is
                    // already set.
                    this.StartupOptimizer = (StartupOptimizerToolResult)CurrentToolResult.Tools[ToolEnum.StartupOptimizer];
                    if (StartupOptimizer?.ItemsFound > 0 &&
                      (IsStartupOptimizer || IsStartupOptimizerRecommendation))
                    {
                        StartupOptimizer.IsSelected = IsRepairAllowed;
                        if (StartupOptimizer.OnItemSelection == null)
                        {
                            StartupOptimizer.OnItemSelection += ToolSelected;
                        }

                        // Enabled items are counted per category type: Start_Failure feeds the
                        // issue count and Start_Slowdown the potential-issue count. The counters
                        // are not reset between categories, so two categories of the same type add
                        // together. For example, 3 enabled out of 5 Start_Failure items gives
                        // StartupOptimizerIssueCount 3.
                        if (StartupOptimizer?.Categories?.Count > 0)
                        {
                            TCategory foundStartupOptimizer = null;
                            TCategory foundBootOptimizer = null;

                            int foundBootOptimizerItemsCount = 0;
                            int foundStartupOptimizerItemsCount = 0;

                            foreach (var category in StartupOptimizer.Categories)
                            {
                                if (category.Category == TUDCategory.Start_Failure && category.Items.Count > 0)
                                {
                                    foreach (var item in category.Items)
                                    {
                                        if(item.Enabled == true)
                                            foundStartupOptimizerItemsCount++;
                                    }
                                    if (foundStartupOptimizerItemsCount > 0)
                                        foundStartupOptimizer = category;
                                }
                                else if (category.Category == TUDCategory.Start_Slowdown && category.Items.Count > 0)
                                {
                                    foreach (var item in category.Items)
                                    {
                                        if (item.Enabled == true)
                                            foundBootOptimizerItemsCount++;
                                    }
                                    if (foundBootOptimizerItemsCount > 0)
                                        foundBootOptimizer = category;

                                }
                            }
                            // Issues are shown only if IsStartupOptimizer was already true;
                            // otherwise the flag is cleared.
                            if (foundStartupOptimizer != null && 
                                foundStartupOptimizerItemsCount > 0 &&
                                IsStartupOptimizer)
                            {
                                StartupOptimizer.IsSelected = false;
                                StartupOptimizerIssueCount = foundStartupOptimizerItemsCount;
                                IsStartupOptimizer = true;
                                ++TotalRecommendations;
                            }
                            else
                            {
                                IsStartupOptimizer = false;
                            }

                            if (foundBootOptimizer != null && 
                                foundBootOptimizerItemsCount > 0 &&
                                IsStartupOptimizerRecommendation)
                            {
                                // Recommendation only if 8050 Startup Manager disabled
                                useSaved = UseSavedToolResult(8050);
                                // When a saved result for ID 8050 exists, the recommendation flag
                                // stays set but no count or recommendation is added.
                                if (useSaved == false)
                                {
                                    StartupOptimizer.IsSelected = false;
                                    StartupOptimizerPotentialIssueCount = foundBootOptimizerItemsCount;
                                    IsStartupOptimizerRecommendation = true;
                                    ++TotalRecommendations;
                                }
                            }
                            else
                            {
                                IsStartupOptimizerRecommendation = false;
                            }

                        }
                        else
                        {
                            IsStartupOptimizer = false;
                            IsStartupOptimizerRecommendation = false;
                        }
                    }
                    else
                    {
                        IsStartupOptimizer = false;
                        IsStartupOptimizerRecommendation = false;
                    }
                    // Startup Optimizer always ends deselected, even after IsSelected was set from
                    // IsRepairAllowed above.
                    if (StartupOptimizer != null)
                        StartupOptimizer.IsSelected = false;
                }
                else
                {
                    IsStartupOptimizer = false;
                    IsStartupOptimizerRecommendation = false;
                }

                if (CurrentToolResult.Tools[ToolEnum.SecurityOptimizer] != null)
                {
                    // When counted, Security Optimizer adds one recommendation only and, like
                    // Startup Optimizer, always ends deselected.
                    SecurityOptimizer = (SecurityOptimizerToolResult)CurrentToolResult.Tools[ToolEnum.SecurityOptimizer];
                    if (SecurityOptimizer.Action == ActionEnum.Warning ||
                        SecurityOptimizer?.ItemsFound == 0)
                    {
                        IsSecurityOptimizer = false;
                    }
                    if (SecurityOptimizer?.ItemsFound > 0 && IsSecurityOptimizer)
                    {
                        SecurityOptimizer.IsSelected = IsRepairAllowed;
                        if (SecurityOptimizer.OnItemSelection == null)
                        {
                            SecurityOptimizer.OnItemSelection += ToolSelected;
                        }
                          ++TotalRecommendations;
                    }
                    else
                    {
                        IsSecurityOptimizer = false;
                    }
                    if (SecurityOptimizer != null) 
                        SecurityOptimizer.IsSelected = false;
                }
                else
                {
                    IsSecurityOptimizer = false;
                }

                // Stored passwords are read only while ByePass is not Licensed; the tool is never
                // selected and adds no counts, only StoredPasswordsCount for display.
                if (CurrentToolResult.Tools[ToolEnum.StoredPasswords] != null && 
                    !(EntitlementController.ByePass.State == ComponentState.Licensed))
                {
                    this.StoredPasswords = (StoredPasswordsToolResult)CurrentToolResult.Tools[ToolEnum.StoredPasswords];
                    if (this.StoredPasswords != null)
                    {
                        StoredPasswords.IsSelected = false;
                        if (this.StoredPasswords.OnItemSelection == null)
                        {
                            this.StoredPasswords.OnItemSelection += ToolSelected;
                        }

                        this.StoredPasswordsCount = this.StoredPasswords.StoredPasswords;
                    }
                    if (this.StoredPasswords != null)
                        StoredPasswords.IsSelected = false;
                }

                if (CurrentToolResult.Tools[ToolEnum.PrivacyShield] != null)
                {
                    PrivacyShield = (PrivacyShieldToolResult)CurrentToolResult.Tools[ToolEnum.PrivacyShield];
                    // win10 is reused as a needs-attention flag: on Windows 10 it becomes true if
                    // telemetry, feedback or location is enabled or smartscreen_status is nonzero;
                    // on other systems it stays false, so Privacy Shield is hidden.
                    bool win10 = CommonUtil.IsWindows10();
                    if (win10)
                    {
                        win10 = false;
                        if (PrivacyShield.telemetry_enabled == true)
                            win10 = true;
                        if (PrivacyShield.smartscreen_status != 0)
                            win10 = true;
                        if (PrivacyShield.feedback_enabled == true)
                            win10 = true;
                        if (PrivacyShield.location_enabled == true)
                            win10 = true;
                    }
                    if ((PrivacyShield != null) && 
                        win10)
                    {
                        PrivacyShield.IsSelected = IsRepairAllowed;
                        if (PrivacyShield.OnItemSelection == null)
                        {
                            PrivacyShield.OnItemSelection += ToolSelected;
                        }
                        ++TotalRecommendations;
                    }
                    else
                    {
                        IsPrivacyShield = false;
                    }
                    // Privacy Shield always ends deselected, whether or not it added a
                    // recommendation.
                    if (PrivacyShield != null)
                        PrivacyShield.IsSelected = false;
                }
                else
                {
                    IsPrivacyShield = false;
                }

                if (CurrentToolResult.Tools[ToolEnum.MemoryDefrag] != null)
                {
                    MemoryDefrag = (MemoryDefragToolResult)CurrentToolResult.Tools[ToolEnum.MemoryDefrag];
                    MemoryDefrag.IsSelected = IsRepairAllowed;
                    // Memory counts as one problem when MemoryLoad is above 50 and no
                    // recovered-memory text exists yet; a load of exactly 50 does not count. It
                    // adds to the health total and data count but not to issueCountSMUD.
                    if (MemoryDefrag.MemoryLoad > 50  && 
                        string.IsNullOrEmpty(MemoryDefrag.RecoveredMemoryFmt) &&
                        IsMemoryDefrag)
                    {
                        if (MemoryDefrag.OnItemSelection == null)
                        {
                            MemoryDefrag.OnItemSelection += ToolSelected;
                        }
                        ++TotalProblems;
                        totalHealthScore += MemoryDefrag.HealthScore;
                        c_DisplayResultDataCount++;
                        //Memory: Needs Repair TicketID 13017, mem_load > 50
                        MemoryDefragToolResult = "";
                        // With SystemMechanic Activated or the upgrade button showing, the counted
                        // tool is left unselected.
                        if (EntitlementController.SystemMechanic.State == ComponentState.Activated || ShowUpgradeButton)
                        {
                            MemoryDefrag.IsSelected = false;
                        }
                    }
                    else {
                        if (MemoryDefrag != null)
                            MemoryDefrag.IsSelected = false;
                        IsMemoryDefrag = false;
                    }
                }
                else
                {
                    IsMemoryDefrag = false;
                }

                if (CurrentToolResult.Tools[ToolEnum.DiskDefrag] != null)
                {
                    DiskDefrag = (DiskDefragToolResult)CurrentToolResult.Tools[ToolEnum.DiskDefrag];
                    if (DiskDefrag != null)
                    {
                        DiskDefrag.IsSelected = IsRepairAllowed;
                    }
                    if (DiskDefrag?.Items?.Count > 0 && IsDiskDefrag)
                    {
                        // Only the first disk item decides. Overdue null, -1 or any positive value
                        // counts one problem; 0 or any other negative value hides the tool. For
                        // example, Overdue 3 counts and Overdue 0 does not.
                        DiskDefragItem hda = (DiskDefragItem)DiskDefrag.Items[0];

                        if (hda.Overdue == null || hda.Overdue == -1 || hda.Overdue > 0)
                        {
                            DiskDefrag.IsSelected = IsRepairAllowed;
                            if (DiskDefrag.OnItemSelection == null)
                            {
                                DiskDefrag.OnItemSelection += ToolSelected;
                            }
                            ++TotalProblems;
                            totalHealthScore += DiskDefrag.HealthScore;
                            ++issueCountSMUD;
                            c_DisplayResultDataCount++;
                        }
                        else
                        {
                            DiskDefrag.IsSelected = false;
                            IsDiskDefrag = false;
                        }
                    }
                    else
                    {
                        if (DiskDefrag != null)
                            DiskDefrag.IsSelected = false;
                        IsDiskDefrag = false;
                    }
                }
                else
                {
                    IsDiskDefrag = false;
                }

                // IsNetBooster is cleared on every pass and nothing in this method sets it again.
                IsNetBooster = false;
                if (CurrentToolResult.Tools[ToolEnum.ConnectionRepair] != null)
                {
                    this.RepairConnection = (ConnectionRepairToolResult)CurrentToolResult.Tools[ToolEnum.ConnectionRepair];
                    if (this.RepairConnection != null && IsRepairBrokenInternet)
                    {
                        this.RepairConnection.IsSelected = IsRepairAllowed;
                        // Connection repair runs a fresh analysis for this machine through a new
                        // ToolModelBase instead of relying on the stored result, and this analysis
                        // runs synchronously inside the method.
                        talnenia.SDKModels.ToolModelBase toolData =
                            new talnenia.SDKModels.ToolModelBase(ToolEnum.ConnectionRepair,
                            CommonUtil.DB.MachineGUID);
                        ConnectionRepairToolResult currentResult = (ConnectionRepairToolResult)toolData.Analyze(false);
                        // A problem is counted only when both the fresh analysis and
                        // CommonUtil.IsInternetAvailable report no connection; it adds to the
                        // health total but not to issueCountSMUD.
                        if (currentResult != null && !currentResult.ConnectionAvailable && !talnenia.Common.CommonUtil.IsInternetAvailable())
                        {
                            if (this.RepairConnection.OnItemSelection == null)
                            {
                                this.RepairConnection.OnItemSelection += ToolSelected;
                            }
                            totalHealthScore += this.RepairConnection.HealthScore;
                            c_DisplayResultDataCount++;
                            ++TotalProblems;

                            // As with memory, Activated state or a visible upgrade button leaves
                            // the counted tool unselected.
                            if (EntitlementController.SystemMechanic.State == ComponentState.Activated || ShowUpgradeButton)
                            {
                                RepairConnection.IsSelected = false;
                            }
                        }
                        else
                        {
                            this.RepairConnection.IsSelected = false;
                            IsRepairBrokenInternet = false;
                        }
                    }
                    else
                    {
                        if (this.RepairConnection != null)
                            this.RepairConnection.IsSelected = false;
                        IsRepairBrokenInternet = false;
                    }
                }
                else
                {
                    IsRepairBrokenInternet = false;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName() + " Error:", ex, Category.Exception, Priority.Low, true);
            }
            // The state counts as known once the tool sections have run, even if one of them
            // threw.
            IsUnknownState = false;
            // With no problems counted, the repair and cleaner actions are hidden.
            if (TotalProblems == 0)
            {
                IsInternetCleaner = false;
                IsWindowsCleaner = false;
                IsRepairAll = false;
                IsRepairSelected = false;
                IsFixNow = false;
            }
            // Active Care defaults to enabled; the live setting is read only when no saved result
            // exists for ID 1, and a disabled setting adds a recommendation.
            IsActiveCareEnabled = true;
            {
                useSaved = UseSavedToolResult(1);
                if (useSaved == false)
                {
                    IsActiveCareEnabled = ActiveCareVM.IsActiveCareSettingEnabled();
                    if (!IsActiveCareEnabled)
                    {
                        ++TotalRecommendations;
                    }
                }
            }

            // OptiCore (ID 470) and RAMJet (ID 480) follow the same pattern: enabled by default
            // and checked live only without a saved result.
            IsOptiCoreEnabled = true;
            IsRAMJetEnabled = true;
            {
                useSaved = UseSavedToolResult(470);
                if (useSaved == false)
                {
                    if (!AppMessangerModel.IsOptiCoreEnabled)
                    {
                        IsOptiCoreEnabled = false;
                        ++TotalRecommendations;
                    }
                }
            }

            {
                useSaved = UseSavedToolResult(480);
                if (useSaved == false)
                {
                    if (!AppMessangerModel.IsRamJetEnabled)
                    {
                        IsRAMJetEnabled = false;
                        ++TotalRecommendations;
                    }
                }
            }
            // Adjust notifications if data is available
            if (issueCountSMUD == 0 && EntitlementController.SystemMechanic.State == ComponentState.Activated)
            {
                // issueCountSMUD counts only the Internet, Windows and registry cleaners and disk
                // defrag. With none of these and SystemMechanic Activated, an expired service
                // offers reactivation and an active one offers a free upgrade.
                if (EntitlementController.IsServiceExpired == true)
                {
                    // Either Trial expired or Registered User
                    IsFreeToUpgrade = false;
                    IsReactivateNow = true;
                }
                else
                {
                    // "Free" = Upgrade Free
                    IsFreeToUpgrade = true;
                    IsReactivateNow = false;
                }
            }
            // Registered User
            else if (issueCountSMUD > 0 && EntitlementController.IsServiceExpired && EntitlementController.Repair)
            {
                // Reactivate or Reinstall Registered User
                IsFreeToUpgrade = false;
                // With counted issues, an expired service and the Repair entitlement, repairing
                // selected items is offered instead. When neither branch applies, IsReactivateNow
                // keeps its previous value and IsFreeToUpgrade stays false from the reset at the
                // start.
                IsRepairSelected = true;
                IsRepairAll = false;
                IsReactivateNow = false;
            }

            // if SS installed an out of defs add recommendation
            if (EntitlementController.IsSystemShield && 
                IsSystemShieldInstalled &&
                AVDefsUptodate == false)
            {
                // An installed System Shield with out-of-date definitions overrides the whole
                // score to 14, which always lands in the critical band, and adds one problem.
                totalHealthScore = 14;
                ++TotalProblems;
            }

            // BeginInvoke returns at once; DisplayIssues and then the entitlement and
            // SMUD-selection updates run later on the dispatcher thread, in that queue order.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => this.DisplayIssues()));
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.UpdateEntitlementGuiRecommendations();
                this.CheckToSelectSMUD();
            }));
            IsGoodState = false;
            IsLowState = false;
            IsFairState = false;
            IsCriticalState = false;

            // Bands: 5 or less is good, 6 to 9 fair, 10 to 13 low, 14 or more critical, so exactly
            // one flag ends true. For example, the capped cleaners' 6 plus a registry score of 3
            // gives 9, which is fair.
            if (totalHealthScore <= 5)
            {
                IsGoodState = true;
            }
            else if (totalHealthScore <= 9)
            {
                IsFairState = true;
            }
            else if (totalHealthScore <= 13)
            {
                IsLowState = true;
            }
            else if (totalHealthScore >= 14)
            {
                IsCriticalState = true;
            }

            // Tracking runs on the thread pool and is not awaited, so the busy flag is cleared
            // without waiting for it.
            Task.Run(() => TrackAnalysis());

            c_DisplayResultBusy = false;
        }
        #endregion
    }
}
