/*
 * Maps entitlement error codes to the error texts shown to the user, tracks which analyzed tools
 * are selected for repair, and drives the analyze-and-display cycle. Startup runs
 * ExecuteFirstAction into ReadAnalyzeData, which loads the newest saved tool result into
 * CurrentToolResult and then either displays it, starts a fresh analysis or shows the Analyze Now
 * view. RunAnalyze reruns the analysis and refreshes the same shared state. A background thread
 * waits on named system events and redisplays results whenever any of them is signaled. Repair
 * requests go through StartRepair, which keeps the tool id in RepairToolId so the later prompt
 * buttons can act on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using talnenia.SDK.Interop;
using talnenia.Common;
using DispatcherTimer = System.Windows.Threading.DispatcherTimer;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDKModels;

namespace SystemMechanic.Dashboard
{
    public partial class OverviewViewModel: BindableBase
    {
        #region "Private Method"
        /// <summary>
        /// Sets ErrorCodeText, ErrorMessage and ErrorMessageSuggestion from the matching
        /// entitlement error code, then derives IsLicenseAbused from whether ErrorCodeText ended up
        /// non-empty. Several codes share one text set: not-entitled, invalid entitlements and
        /// unknown serial all give the "error two" texts, and unknown user id and
        /// ValidationErrorNone both give the "error nine" texts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowErrorMessage(int errorCode)
        {
            talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode code =
                (talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode)errorCode;
            // Cleared first so that an unmatched code, including 1000, leaves it empty and
            // IsLicenseAbused ends up false; ErrorMessage and ErrorMessageSuggestion are not
            // cleared and keep whatever they held before.
            ErrorCodeText = "";
            if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorActivationKeyNotEntitled)
            {
                ErrorCodeText = Resources.Error_two_with_colon;
                ErrorMessage = Resources.Activation_Key_not_found_Please_try_again;
                ErrorMessageSuggestion = Resources.Error_two_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorUnknownUserIdKey)
            {
                ErrorCodeText = Resources.Error_nine_with_colon;
                ErrorMessage = Resources.E_mail_not_found_error;
                ErrorMessageSuggestion = Resources.Error_nine_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.DRMClosed)
            {
                ErrorCodeText = Resources.Error_three_with_colon;
                ErrorMessage = Resources.This_Activation_Key_has_expired;
                ErrorMessageSuggestion = Resources.Error_three_customer_care_suggestion;
            }
            else if ((int)code == 1000)
            {
                errorCode = (int)code;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorRefundedSerial)
            {
                ErrorCodeText = Resources.Error_six_with_colon;
                ErrorMessage = Resources.Error_six_msg;
                ErrorMessageSuggestion = Resources.Error_six_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorInvalidSerial)
            {
                ErrorCodeText = Resources.Error_one_with_colon;
                // The two resource strings are joined with a CRLF so the message shows on two
                // lines.
                ErrorMessage = Resources.An_internet_connection_required + "\r\n" + Resources.Please_connect_to_internet_and_try_again;
                ErrorMessageSuggestion = Resources.Error_one_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorInValidEntitlements)
            {
                ErrorCodeText = Resources.Error_two_with_colon;
                ErrorMessage = Resources.Activation_Key_not_found_Please_try_again;
                ErrorMessageSuggestion = Resources.Error_two_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorReachedResellMax)
            {
                ErrorCodeText = Resources.Error_seven_with_colon;
                ErrorMessage = Resources.Error_seven_msg;
                ErrorMessageSuggestion = Resources.Error_seven_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorUnknownSerial)
            {
                ErrorCodeText = Resources.Error_two_with_colon;
                ErrorMessage = Resources.Activation_Key_not_found_Please_try_again;
                ErrorMessageSuggestion = Resources.Error_two_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ValidationErrorNone)
            {
                ErrorCodeText = Resources.Error_nine_with_colon;
                ErrorMessage = Resources.E_mail_not_found_error;
                ErrorMessageSuggestion = Resources.Error_nine_customer_care_suggestion;
            }
            else if (code == talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode.ActivationServiceDown)
            {
                ErrorCodeText = Resources.Error_four_with_colon;
                ErrorMessage = Resources.activation_service_temporarily_down_wait_try_again;
                ErrorMessageSuggestion = Resources.Error_four_customer_care_suggestion;
            }
            // For example, ActivationServiceDown sets the "error four" text, so IsLicenseAbused
            // becomes true, while a code with no branch leaves the text empty and the flag false.
            if (!string.IsNullOrEmpty(ErrorCodeText))
            {
                IsLicenseAbused = true;
            }
            else
            {
                IsLicenseAbused = false;
            }
        }

        /// <summary>
        /// Recomputes the repair and activation flags after the selection changes. Items that have
        /// a Parent are ignored, and so is a missing or empty tool list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolSelected(object selectedItem, bool isSelected = false)
        {
            if ((selectedItem as BaseProblemItem)?.Parent != null)
                return;
            if ((CurrentToolResult?.Tools?.Count ?? 0) == 0)
                return;

            var selected = new ToolResultList();
            // A tool counts as selected when it is ticked or when NeedsReboot is non-zero, so
            // reboot-pending tools are included even if unticked; null entries are dropped in the
            // loop below.
            var tools = CurrentToolResult.Tools.Where(t1 => t1.IsSelected == true || t1.NeedsReboot != 0).ToArray();
            if (tools == null)
                return;

            foreach (var tool in tools)
            {
                if (tool == null)
                {
                    continue;
                }

                selected.Add(tool);
            }

            // All three flags are reset before recomputing, so values from an earlier selection
            // cannot carry over.
            IsRepairAll = false;
            IsRepairSelected = false;
            AllToolsNeedAdmin = false;

            // All is true for an empty sequence, so with nothing selected AllToolsNeedAdmin
            // becomes true and both repair flags stay false; it is also true when every selected
            // tool has RepairCountNew above zero.
            if (selected.All(t1 => t1.RepairCountNew > 0))
            {
                AllToolsNeedAdmin = true;
            }
            else
            {
                if (!IsActivateNow && IsRepairCountAvailable())
                {
                    // Counts the selected tools with RepairCountNew above zero. With a
                    // ChangeProductsRepairLimit of 3, two such tools give IsRepairSelected the
                    // value of EntitlementController.Repair, while three or more give it to
                    // IsRepairAll instead.
                    int RepairCountNew = selected.Where(t1 => t1.RepairCountNew > 0).ToList().Count;
                    if (RepairCountNew < ChangeProductsRepairLimit)
                    {
                        IsRepairSelected = EntitlementController.Repair;
                    }
                    else
                    {
                        IsRepairAll = EntitlementController.Repair;
                    }
                }
            }

            // When either repair flag is set, the activate, fix and reactivate states are turned
            // off; otherwise GetProductStatusInfo works out the product status again.
            if (IsRepairSelected || IsRepairAll)
            {
                IsActivateNow = false;
                IsFixNow = false;
                IsReactivateNow = false;
            }
            else
            {
                GetProductStatusInfo();
            }
        }

        /// <summary>
        /// Makes toolId the only selected tool: its entry is set true and every other non-null
        /// entry false. CurrentToolResult is dereferenced without a check, so it must be loaded
        /// before this is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectOneTool(ToolEnum toolId)
        {
            foreach (var t in CurrentToolResult.Tools)
            {
                if (t == null)
                {
                    continue;
                }

                if (t.ToolID == toolId)
                    t.IsSelected = true;
                else
                    t.IsSelected = false;
            }
        }

        /// <summary>
        /// Reads the repaired tool's RepairCredit, or 0 if the indexer returns null, and passes it
        /// to Utils.HideTool and HideHomePageTools. It then publishes HistorySelectedEvent with 0
        /// when an aggregator is present. The int is cast straight to ToolEnum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolRepairedEvent(int toolid)
        {
            int repairCount = CurrentToolResult.Tools[(ToolEnum)toolid]?.RepairCredit ?? 0;
            Utils.HideTool(toolid, repairCount, true);
            HideHomePageTools(toolid, true);

            if (EventAggregator != null)
            {
                EventAggregator.GetEvent<HistorySelectedEvent>().Publish(0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteFirstAction()
        {
            ReadAnalyzeData();
        }

        /// <summary>
        /// The progress indicator is hidden and the analyze view is placed in the overview region
        /// before antivirus info is refreshed and the analysis thread starts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnalyzeNowClick()
        {
            IsProgressVisible = false; 
            DisplayOverviewScreen();
            AntivirusInfoAnalyze();
            StartAnalyzeThread(); 
        }

        /// <summary>
        /// DisplayOverviewScreen and DisplayProblemsScreen keep IsOverviewVisible and
        /// IsProblemsVisible mutually exclusive while each loads its own view into OVERVIEW_REGION.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayOverviewScreen()
        {
            AppContext.DisplayView(new ViewContext(Constants.ANALYZE_VIEW, Constants.OVERVIEW_REGION, null, 0), true);
            IsProblemsVisible = false;
            IsOverviewVisible = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayProblemsScreen()
        {
            AppContext.DisplayView(new ViewContext(Constants.PROBLEMSCOUNTVIEW, Constants.OVERVIEW_REGION, null, 0), true);
            IsOverviewVisible = false;
            IsProblemsVisible = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSSStatus()
        {
            // Both are reset to their defaults here so that AntivirusInfoAnalyze, at the end,
            // starts from a clean state; AntivirusInfoAnalyze only ever sets MultipleAVsFound to
            // true.
            MultipleAVsFound = false;
            AVDefsUptodate = true;
            if (EntitlementController.IsSystemShield)
            {
                IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
                if (IsSystemShieldInstalled)
                {
                    // The ShowInstallSystemShieldDialog setting is cleared once an installed
                    // product is detected.
                    if (Settings.UserData.ShowInstallSystemShieldDialog)
                    {
                        Settings.UserData.ShowInstallSystemShieldDialog = false;
                    }
                }
            }
            else
            {
                // Without the SystemShield entitlement, the tray is stopped only when no product
                // at all is valid.
                if (!EntitlementController.IsAnyProductValid()) SystemShieldUtil.StopSystemShieldTray();
            }
            AntivirusInfoAnalyze();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SSInstalledEvent(int id)
        {
            // Only id 0 is acted on. IsSystemShieldInstalled is read here, and UpdateSSStatus
            // reads it again when the entitlement is present.
            if (id == 0)
            {
                IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
                UpdateSSStatus();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SSEnableEvent(int id)
        {
            AntivirusInfoAnalyze();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartAPEventHandlingThread()
        {
            try
            {
                // A background thread does not keep the process alive on exit; a failure to create
                // or start it is logged rather than thrown.
                Thread eventHandlingThread = new Thread(EventHandler);
                eventHandlingThread.IsBackground = true;
                eventHandlingThread.Start();
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.High);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventHandler()
        {
            // Each handle opens or creates a named auto-reset event, so other processes can signal
            // this one by name.
            var events = new[]
                {
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_ProblemsFound_Event),
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_SilentTasks_CompletedEvent),
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_OfferTask_CompletedEvent),
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_SelfUpdate_CompletedEvent),
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_AccountClosure_IsDeactivated),
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_AccountClosure_Deactivated),
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_AccountClosure_Failed),
                    new EventWaitHandle(false, EventResetMode.AutoReset, Constants.SAC_AccountClosure_Started),
                    new EventWaitHandle(false, EventResetMode.AutoReset, CommonConstants.GLOBAL_ActivePanelRefreshEvent)
                };
            while (true)
            {

                // WaitAny returns when any one event is set, and auto-reset clears that event, so
                // each signal causes one DisplayResult call on this background thread. Every event
                // leads to the same call, and the loop runs for the thread's whole lifetime.
                int eventTriggered = WaitHandle.WaitAny(events);
                DisplayResult();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AntivirusInfoAnalyze()
        {
            // Conflict detection and the helper-process check sit in separate try blocks, so a
            // failure in the first still lets the second run.
            try
            {
                if (EntitlementController.IsSystemShield)
                {
                    if (IsSystemShieldInstalled)
                    {
                        string avName = WscApi.GetConflictingAVorAS();
                        if (!string.IsNullOrEmpty(avName))
                        {
                            ListOfConflictingAVs = avName;
                            // A comma after the first character marks a list of several products.
                            // For example, "A,B" sets MultipleAVsFound, while "A" sets only
                            // OneConflictingAVFound.
                            if (avName.IndexOf(',') > 0)
                            {
                                MultipleAVsFound = true;
                                OneConflictingAVFound = false;
                            }
                            else
                            {
                                OneConflictingAVFound = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
            }

            try
            {
                // GetProcessesByName takes a name without its extension, so the extension is
                // stripped from the executable name first.
                var processName = Path.GetFileNameWithoutExtension(TaskSchedulerConstants.SSActionExecutableName);

                //Check if the SSACtions.exe is running
                Process[] SSActionProcessRunning = Process.GetProcessesByName(processName);

                if (SSActionProcessRunning.Length == 0)
                {
                    // The helper is started in the user context on a pool thread, and only when no
                    // process with that name is running.
                    Task.Run(SystemShieldUtil.StartSSActionsProcessInUserContext);
                }

                if (EntitlementController.IsSystemShield)
                {
                }
                else
                {
                    // Without the SystemShield entitlement, definition updates are switched off.
                    SystemShieldUtil.EnableDisableDefsUpdate(false);
                }
            }
            catch
            {
                // ignored
            }
        }

        #region "ReadToolResult"

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadToolResult()
        {
            try
            {
                // Cleared first so that, if every read returns null or a cast fails,
                // CurrentToolResult stays null and callers see no result.
                CurrentToolResult = null;
                var objToolList = new List<HomePageToolResult>
                {
                    (HomePageToolResult)HomePageTool.ReadToolResult(ActionEnum.Analyze, Strings.Analyze),
                    (HomePageToolResult)HomePageTool.ReadToolResult(ActionEnum.Analyze, Strings.PrivacyName),
                    (HomePageToolResult)HomePageTool.ReadToolResult(ActionEnum.Analyze, Strings.ToolLog)
                };

                // Null results are skipped and the one with the latest SavedTime wins. For
                // example, if the privacy result was saved after the analyze result, the privacy
                // result becomes CurrentToolResult.
                var objectResult = objToolList.Where(objTool => objTool != null).OrderByDescending(objTool => objTool.SavedTime).FirstOrDefault();
                if (objectResult != null)
                {
                    CurrentToolResult = objectResult;
                }
                objToolList.Clear();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
        }

        #endregion "ReadToolResult"

        #region "ReadAnalyzeData"

        /// <summary>
        /// Loads the saved result and chooses one of three paths: show it, run a new analysis or
        /// show the Analyze Now view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadAnalyzeData()
        {
            ReadToolResult();
            if (CurrentToolResult?.Tools != null)
            {
                try
                {
                    DisplayResult();
                }
                catch (Exception ex)
                {
                    Logging.Log(CommonUtil.GetCurrentMethodName() + " - ", ex, Category.Exception, Priority.Low);
                }
            }
            else if (EntitlementController.RunOnStart || CurrentToolResult?.ToolID != ToolEnum.Analyze)
            {
                AnalyzeNowClick();
            }
            else
            {
                // BeginInvoke queues the view change on the UI dispatcher and returns without
                // waiting for it; the hints are updated straight away.
                Application.Current.Dispatcher.BeginInvoke(new Action(ShowAnalyzeNowView));
                ShowHideHints();
            }

        }

        #endregion "ReadAnalyzeData"

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunAnalyze()
        {
            try
            {
                // After the analysis, the result is read back from storage. When a result exists,
                // the run time is recorded, the result is shown and ProblemsFoundCount is passed
                // to HideTool for the Analyze entry.
                HomePageTool.Analyze(true);
                ReadToolResult();
                if (CurrentToolResult != null)
                {
                    Settings.UserData.LastAnalyzeRunTime = Utils.DateTimeNow;
                    DisplayResult();
                    Utils.HideTool((int)ToolEnum.Analyze, ProblemsFoundCount, true);
                }
                IsProgressVisible = false;
                ShowHideHints();
                // Publishing false unlocks the menu; the catch block below does the same, so the
                // menu is unlocked on both paths.
                EventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
                try
                {
                    // Showing the result is retried as a best effort after a failure, and any
                    // error it raises is swallowed so the progress and menu cleanup still runs.
                    DisplayResult();
                }
                catch
                {
                    // ignored
                }
                IsProgressVisible = false;
                EventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
            IsProgressVisible = false;
        }

        #region "RunRepairNew"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartRepair(ToolEnum toolId)
        {
            // A repair request is ignored while progress is shown, so only one repair runs at a
            // time.
            if (IsProgressVisible)
                return;

            // The id is kept in RepairToolId because the prompt buttons start the repair later
            // from that field. Child-tool state is cleared because this path repairs a top-level
            // tool.
            RepairToolId = (int)toolId;
            IsChildToolRepair = false;
            SelectedChildTool = null;

            if (Settings.UserData.PromptBeforeRepair)
            {
                PromptRepairWarning = true;
            }
            else
            {
                StartRepairThread((ToolEnum)RepairToolId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RepairToolClick()
        {
            PromptRepairWarning = false;
            // The inverse of the checkbox is saved. For example, DontPromptAgain true stores
            // PromptBeforeRepair false, so the next StartRepair skips the prompt and starts the
            // thread at once.
            Settings.UserData.PromptBeforeRepair = !DontPromptAgain;
            StartRepairThread((ToolEnum)RepairToolId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DontRepairToolClick()
        {
            // The checkbox choice is saved even when the repair is declined; the prompt closes and
            // nothing is started.
            Settings.UserData.PromptBeforeRepair = !DontPromptAgain;
            PromptRepairWarning = false;
        }

        /// <summary>
        /// Resets each home page tool's progress text and value, then shows progress only for tools
        /// selected in the analyzed result. An IsSelected of null counts as selected, and tools
        /// missing from the result hide their progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncToolSelection()
        {
            if (CurrentToolResult == null) return;
            foreach (var tool in HomePageTool.Tools)
            {
                if (tool == null) continue;
                tool.ProgressText = "";
                tool.CurrentProgress = 0;

                var analyzedTool = CurrentToolResult.Tools[tool.ToolID];
                if (analyzedTool != null)
                {
                    tool.ShowProgress = analyzedTool.IsSelected ?? true;
                }
                else
                {
                    tool.ShowProgress = false;
                }
            }
        }

        #endregion "RunRepairNew"
        #endregion
    }
}
