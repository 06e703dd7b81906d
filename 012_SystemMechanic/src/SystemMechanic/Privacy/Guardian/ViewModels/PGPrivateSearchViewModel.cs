/*
 * Backs a private-search box with one shared instance exported for composition. The bound search
 * text is kept through SetProperty, and the search command escapes that text, appends it to a
 * fixed query prefix and opens the resulting address in the default browser. The view-selected
 * event is subscribed, but its handler performs no work.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using SMCommon;

namespace SM.PrivacyGuardian.ViewModels
{
   [Export(typeof(PGPrivateSearchViewModel))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class PGPrivateSearchViewModel : BindableBase
   {
      private const string SearchEnginePage = "https://search.example/search?q=";

      private IEventAggregator _eventAggregator;
      public ICommand SearchCommand { get; set; }

      [ImportingConstructor]
      public PGPrivateSearchViewModel(IEventAggregator eventAggregator)
      {
         _eventAggregator = eventAggregator;
         _eventAggregator.GetEvent<PrivacyGuardianPrivateSearchSelectedEvent>().Subscribe(OnViewLoadedEvent);

         // The command takes no parameter and has no can-execute check, so it is always enabled;
         // the empty-text guard inside the handler is the only filter.
         SearchCommand = new DelegateCommand(SearchCommandClick);
      }

      private void OnViewLoadedEvent(object pageId)
      {
         try
         {
         }
         catch (Exception e)
         {
            Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
         }
      }

      private void SearchCommandClick()
      {
         // Null or empty text opens nothing. Whitespace-only text passes this check and is sent
         // escaped.
         if (string.IsNullOrEmpty(PrivateSearchText))
            return;

         // Escaping keeps the text a single query value: for example "a b&c" becomes "a%20b%26c",
         // so a space or an ampersand cannot split or extend the query.
         CommonUtil.StartBrowserProcess(SearchEnginePage + Uri.EscapeDataString(PrivateSearchText), WebBrowsers.Default);
      }

      string _privateSearchText;
      public string PrivateSearchText
      {
         get { return _privateSearchText; }
         // SetProperty stores the value and raises change notification only when the value differs
         // from the current one.
         set { SetProperty(ref _privateSearchText, value); }
      }
   }
}
