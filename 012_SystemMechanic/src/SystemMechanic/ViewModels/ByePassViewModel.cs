using System.ComponentModel.Composition;
using System.Windows.Input;

using talnenia.Common;
using talnenia.Infrastructure;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

using SMCommon;

namespace SM.ByePass.ViewModels {
	/// <summary>
	/// The ViewModel for the ByePass page (ByePassView) the Shell's BP button and the overview's ByePass tiles open:
	/// whether the ByePass extension is installed in Chrome and in Firefox, and ByePass opened in Chrome.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ByePassViewModel))]
	public class ByePassViewModel : BindableBase {

		[ImportingConstructor]
		public ByePassViewModel(IEventAggregator eventAggregator) {
			eventAggregator.GetEvent<ByePassSelectedEvent>().Subscribe(OnViewLoadedEvent);
			this.OpenByePassCommand = new DelegateCommand(this.OpenByePassClick);
		}

		public ICommand OpenByePassCommand { get; set; }

		private bool isChromeInstalled;
		public bool IsChromeInstalled {
			get { return this.isChromeInstalled; }
			set { SetProperty(ref this.isChromeInstalled, value, () => IsChromeInstalled); }
		}

		private bool isFireFoxInstalled;
		public bool IsFireFoxInstalled {
			get { return this.isFireFoxInstalled; }
			set { SetProperty(ref this.isFireFoxInstalled, value, () => IsFireFoxInstalled); }
		}

		private void OnViewLoadedEvent(object pageId) {
			this.IsChromeInstalled = CommonUtil.IsByePassInstalled(WebBrowsers.Chrome);
			this.IsFireFoxInstalled = CommonUtil.IsByePassInstalled(WebBrowsers.FireFox);
		}

		private void OpenByePassClick() {
			CommonUtil.StartBrowserProcess(CommonUtil.BrowsersConstants.ByePassChromeLandingPage, WebBrowsers.Chrome);
		}
	}
}
