using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SMCommon;

namespace SM.SystemMechanic
{
    /// <summary>
    /// The "Install on another computer" overlay of the main control: the activation key of this licence and the
    /// product download page to open on the other computer. The overlay's close button is the main control's
    /// CloseButtonCommand.
    /// </summary>
    public class InstallOnAnotherComputerViewModel : BindableBase
    {
        public InstallOnAnotherComputerViewModel(IEventAggregator eventAggregator)
        {
            DownloadCommand = new DelegateCommand(DownloadClick);
        }

        #region Public Properties

        /// <summary>
        /// The activation key to enter on the other computer
        /// </summary>
        public string SerialNumber
        {
            get { return EntitlementController.SerialNumber; }
        }

        public string EmailAddress
        {
            get { return EntitlementController.EmailAddress; }
        }

        /// <summary>
        /// Opens the product download page (the back end gives its address)
        /// </summary>
        public ICommand DownloadCommand { get; set; }

        #endregion

        private void DownloadClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetUrl(Pages.ProductPage));
        }
    }
}
