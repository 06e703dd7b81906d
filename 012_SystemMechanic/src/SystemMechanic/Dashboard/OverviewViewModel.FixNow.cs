/*
 * Runs the dashboard's two long-running actions from the UI thread: a full analyze-and-repair
 * pass, and a repair for a single tool. Each method returns early if progress is already showing.
 * Otherwise it shows progress text, publishes MenuLockUnlockEvent with true, refreshes the bound
 * tool view, then runs the work on a thread-pool task. On an exception it logs, hides progress and
 * publishes false; on success, these methods do not hide progress or unlock the menu.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Data;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SMCommon;

namespace SystemMechanic.Dashboard
{
    public partial class OverviewViewModel : BindableBase
    {
        #region Methods

        public async void PerformFixNowCommand()
        {
            // Ignores the command while a run is in progress, so repeated clicks cannot start a
            // second pass.
            if (IsProgressVisible) return;

            IsProgressVisible = true;
            IsHintsVisible = false;
            ActionText = Resources.Analyzing_now_with_elipses;

            _eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(true);

            // Each run builds a new HomePageTool for the current profile, replacing the previous
            // one and its tools.
            HomePageTool = new HomePageTool(DashboardSettings.ProfileName);

            Tools = HomePageTool.Tools;
            CollectionViewSource.GetDefaultView(Tools).Refresh();

            try
            {
                // Analysis must finish before repair starts, so both run in order inside one task.
                await Task.Run(() =>
                {
                    HomePageTool.Analyze();
                    PerformProblemItemsRepair();
                });
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                IsProgressVisible = false;
                _eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
        }

        public async void PerformRepairCommand(ToolEnum toolId)
        {
            if (IsProgressVisible) return;

            try
            {
                IsProgressVisible = true;
                IsHintsVisible = false;
                ActionText = Resources.RepairingNow;

                _eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(true);

                // ResearchAndRepair syncs the tool selection; any other id turns progress off for
                // all tools, then back on for that tool only.
                if (toolId == ToolEnum.ResearchAndRepair)
                {
                    SyncToolSelection();
                }
                else
                {
                    HomePageTool.Tools.ShowProgress = false;
                    HomePageTool.Tools[toolId].ShowProgress = true;
                }
                Tools = HomePageTool.Tools;
                CollectionViewSource.GetDefaultView(Tools).Refresh();

                // Run the tool repair on a seperate thread...
                await Task.Run(() => PerformToolRepair(toolId));
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                IsProgressVisible = false;
                _eventAggregator?.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
        }

        #endregion
    }
}
