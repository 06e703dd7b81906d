/*
 * Supplies the System Shield history list to its view. Either a history-selected event or an
 * anti-malware-report-selected event reloads the list. The reload reads the history table, keeps
 * only the rows for the System Shield tool, and publishes them in reverse table order, or raises
 * NoHistoryAvailable when there are none. The exit command hands control back to the main screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.SystemShield.ViewModels
{
    /// <summary>
    /// The shared creation policy makes MEF hand the same instance to every importer, so the
    /// constructor's subscriptions are made once per container rather than once per view.
    /// </summary>
    [Export(typeof(SSHistoryViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SSHistoryViewModel : NotificationObject
    {
        private IEventAggregator m_EventAggregator;
        private List<HistoryColumns> historyItems;
        private bool noHistoryAvailable;

        [ImportingConstructor]
        public SSHistoryViewModel(IEventAggregator eventAggregator)
        {
            try
            {
                ExitButtonCommand = new DelegateCommand(ExitButtonCommandClicked);
                m_EventAggregator = eventAggregator;
                eventAggregator.GetEvent<SSHistorySelectedEvent>().Subscribe(OnViewLoadedEvent);
                // The report event's payload is dropped and 0 is passed, which is harmless because
                // OnViewLoadedEvent never reads its id argument.
                eventAggregator.GetEvent<AntiMalwareReportSelectedEvent>().Subscribe(id => OnViewLoadedEvent(0));
            }
            catch (Exception ex)
            {
                // A failure here is logged and swallowed, so the view model can exist with some
                // commands or subscriptions missing.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        public ICommand ExitButtonCommand { get; set; }

        private void OnViewLoadedEvent(int id)
        {
            // Without the entitlement nothing is reloaded, and HistoryItems and NoHistoryAvailable
            // keep whatever values they last had.
            if (!EntitlementController.IsSystemShield) return;

            try
            {
                // PrepareHistory runs before HistoryTable.Data is read, and the filter below works
                // on whatever the table holds after that call.
                UserDBController.Instance.PrepareHistory();

                HistoryColumns[] items = UserDBController.Instance.HistoryTable.Data.Where(h => h.ToolID == ControllerConstants.SystemShieldToolId).ToArray();
                // Where never yields null, so only the empty case matters; on empty, HistoryItems
                // keeps its previous list while the flag switches the view to its no-history
                // state.
                if (items == null || items.Length == 0)
                {
                    NoHistoryAvailable = true;
                    return;
                }
                NoHistoryAvailable = false;
                // Copying into a new list gives Reverse something to work on and hands the setter
                // a new reference, so its inequality check passes and the view is notified; table
                // rows A, B, C appear as C, B, A.
                List<HistoryColumns> rItems = new List<HistoryColumns>(items);
                rItems.Reverse();
                HistoryItems = rItems;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        private void ExitButtonCommandClicked()
        {
            talnenia.Infrastructure.AppContext.ShowMainControl();
        }

        public List<HistoryColumns> HistoryItems
        {
            get { return historyItems; }
            set
            {
                // This is a reference comparison, so assigning a new list always notifies, but
                // changing the current list in place and assigning it again would not.
                if (historyItems != value)
                {
                    historyItems = value;
                    RaisePropertyChanged(() => HistoryItems);
                }
            }
        }

        public bool NoHistoryAvailable
        {
            get { return noHistoryAvailable; }
            set
            {
                // Unlike HistoryItems, this setter raises the change notification even when the
                // value is unchanged.
                noHistoryAvailable = value;
                RaisePropertyChanged(() => NoHistoryAvailable);
            }
        }
    }
}
