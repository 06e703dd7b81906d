/*
 * Holds the privacy tool's settings screen. Most bound properties read straight from persisted
 * user settings; their setters also pass the value through SetProperty on a private field so
 * bindings get change notification. Tracking detection mirrors the engine's ActivateFilter, and
 * the engine's FilterStateChanged event re-raises that property's notification. The browser items
 * to clear are a list of BrowserAttribute values, serialized back to tool settings after every
 * change. Entitlement checks, run once at construction and again on each update event, turn
 * detection and autostart off when the full component is neither installed nor enabled.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using PrivacySDK.Models.Enum;
using SMCommon;


namespace SM.PrivacyGuardian.ViewModels
{
   [Export(typeof(PGSettingsViewModel))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class PGSettingsViewModel : BindableBase
   {
      private IEventAggregator _eventAggregator;
      private BrowserAttributeList _browserAttributeList;
      public ICommand InitializeCommand { get; set; }
      private bool _isFully;
      private int _pgNotificationIndex;
      private bool _isPGNotificationsEnabled;
      private bool _isPGTrackingAutostartEnabled;
      private bool _isEnableWindowsNotificationCenterAlertsChecked;

      [ImportingConstructor]
      public PGSettingsViewModel(IEventAggregator eventAggregator)
      {
         _eventAggregator = eventAggregator;
         _eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(OnEntitlementUpdate);

         InitializeCommand = new DelegateCommand(OnViewLoadedEvent);

         PGEngine.Instance.FilterStateChanged += OnPGFilterStateChanged;

         // The attribute list must exist before any IsClear getter runs, because those getters
         // read it directly.
         InitBrowserAttributes();
         // Evaluates entitlement once at startup rather than waiting for the first update event.
         // The handler never reads its argument, so 0 has no effect.
         OnEntitlementUpdate(0);
      }

      private void OnViewLoadedEvent()
      {
      }

      private void OnEntitlementUpdate(int toolID)
      {
         // Both Installed and Enabled count as the full version; any other state counts as not
         // installed.
         IsFullVersionInstalled = EntitlementController.PrivacyGuardian.State == ComponentState.Installed ||
                                  EntitlementController.PrivacyGuardian.State == ComponentState.Enabled;

         // These go through the property setters, so switching off also sets the engine filter
         // off, deletes the scheduled filter task and stores false in settings.
         if (!IsFullVersionInstalled)
         {
            IsPGTrackingDetectionEnabled = false;
            IsPGTrackingAutostartEnabled = false;
         }
      }

      private void PGSetTask(bool create)
      {
         if (create)
            InfrastructureUtils.SchedulePGFilterRunTask();
         else
            InfrastructureUtils.DeletePGFilterRunTask();
      }

      /// <summary>
      /// Tracking detection has no field of its own and is read from the engine, so raising the
      /// notification makes bindings read the engine's current state again.
      /// </summary>
      private void OnPGFilterStateChanged()
      {
         OnPropertyChanged("IsPGTrackingDetectionEnabled");
      }

      #region browserAttributes
      private void InitBrowserAttributes()
      {
         // If the stored string yields no attributes, the defaults are filled in and written back,
         // so later loads start from the defaults.
         _browserAttributeList = BrowserAttributeList.Parse(Settings.ToolData.PGBrowserAttributes);
         if (_browserAttributeList.Count == 0)
         {
            _browserAttributeList.PopulateDefaults();
            Settings.ToolData.PGBrowserAttributes = _browserAttributeList.ToString();
         }
      }

      private void AddBrowserAttribute(BrowserAttribute attribute)
      {
         // The Contains check keeps each attribute at most once and saves to settings only when
         // the list actually changes.
         if(_browserAttributeList.Contains(attribute))
            return;
         _browserAttributeList.Add(attribute);
         Settings.ToolData.PGBrowserAttributes = _browserAttributeList.ToString();
      }

      private void RemoveBrowserAttribute(BrowserAttribute attribute)
      {
         // Removing the last remaining attribute is refused, so at least one always stays. With
         // only HTTPCookies in the list, setting IsClearHTTPCookies to false leaves the list
         // unchanged, and the getter still returns true.
         if(_browserAttributeList.Count == 1 || !_browserAttributeList.Contains(attribute))
            return;
         _browserAttributeList.Remove(attribute);
         Settings.ToolData.PGBrowserAttributes = _browserAttributeList.ToString();
      } 
      #endregion

      public bool IsFullVersionInstalled
      {
         get { return _isFully; }
         set
         {
            SetProperty(ref _isFully, value);
         }
      }

      public int PGNotificationIndex
      {
         // The getter reads the persisted setting; the private field serves only as SetProperty's
         // comparison and notification target.
         get { return Settings.UserData.PGNotificationsIndx; }
         set
         {
            SetProperty(ref _pgNotificationIndex, value);
            Settings.UserData.PGNotificationsIndx = value;
         }
      }

      public bool IsPGNotificationsEnabled
      {
         get { return Settings.UserData.PGNotificationsEnabled; }
         set
         {
            SetProperty(ref _isPGNotificationsEnabled, value);
            Settings.UserData.PGNotificationsEnabled = value;
         }
      }

      public bool IsPGTrackingDetectionEnabled
      {
         get
         {
            // No change notification is raised in this setter; bindings are notified only through
            // OnPGFilterStateChanged.
            return PGEngine.Instance.ActivateFilter;
         }
         set
         {
            PGEngine.Instance.ActivateFilter = value;
         }
      }

      public bool IsPGTrackingAutostartEnabled
      {
         get { return Settings.UserData.PGFilterAutostart; }
         // The setter notifies first, then creates or deletes the scheduled filter task, then
         // persists the new value.
         set
         {
            SetProperty(ref _isPGTrackingAutostartEnabled, value);
            PGSetTask(value);
            Settings.UserData.PGFilterAutostart = value;
         }
      }

      public bool IsEnableWindowsNotificationCenterAlertsChecked
      {
         get { return Settings.UserData.WindowsNotificationCenterAlerts; }
         set
         {
            SetProperty(ref _isEnableWindowsNotificationCenterAlertsChecked, value);
            Settings.UserData.WindowsNotificationCenterAlerts = value;
         }
      }

      /// <summary>
      /// Each IsClear property maps to one BrowserAttribute. The getter reports whether it is in
      /// the list, true adds it, and false removes it unless it is the last one left.
      /// </summary>
      public bool IsClearFlashCookies
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.FlashCookies);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.FlashCookies);
            else
               RemoveBrowserAttribute(BrowserAttribute.FlashCookies);
         }
      }
      public bool IsClearHTTPCookies
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.HTTPCookies);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.HTTPCookies);
            else
               RemoveBrowserAttribute(BrowserAttribute.HTTPCookies);
         }
      }
      public bool IsClearAddressBarHistory
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.AddressBarHistory);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.AddressBarHistory);
            else
               RemoveBrowserAttribute(BrowserAttribute.AddressBarHistory);
         }
      }
      public bool IsClearTempInetFiles
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.TempInetFiles);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.TempInetFiles);
            else
               RemoveBrowserAttribute(BrowserAttribute.TempInetFiles);
         }
      }
      public bool IsClearWebsiteHistory
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.WebsiteHistory);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.WebsiteHistory);
            else
               RemoveBrowserAttribute(BrowserAttribute.WebsiteHistory);
         }
      }
      public bool IsClearAutocomplete
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.Autocomplete);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.Autocomplete);
            else
               RemoveBrowserAttribute(BrowserAttribute.Autocomplete);
         }
      }
      public bool IsClearBrowserCache
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.BrowserCache);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.BrowserCache);
            else
               RemoveBrowserAttribute(BrowserAttribute.BrowserCache);
         }
      }
      public bool IsClearSilverlight
      {
         get
         {
            return _browserAttributeList.Contains(BrowserAttribute.Silverlight);
         }
         set
         {
            if (value)
               AddBrowserAttribute(BrowserAttribute.Silverlight);
            else
               RemoveBrowserAttribute(BrowserAttribute.Silverlight);
         }
      }

   }
}
