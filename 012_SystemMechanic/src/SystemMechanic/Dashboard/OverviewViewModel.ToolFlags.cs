using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDKModels;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.MefExtensions;
using SMCommon;
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;

namespace SystemMechanic.Dashboard
{
    public partial class OverviewViewModel : BindableBase
    {
      
        public int RAMJetSelectedIndex
        {
            get { return _RAMJetSelectedIndex; }
            set
            {
                if (value == 0)
                {
                   AppContext.DisplayView(new ViewContext(ViewNames.REALTIME_VIEW, "", EventAggregator.GetEvent<LBRealTimeSelectedEvent>(), 11), true);
                }
                else if(value == 1)
                {
                    IsHideDialogVisible = true;
                    HideHomePageToolId = (int)ToolEnum.RAMJet;
                    LBDialog = LBDialogs.RAMJETCONFIRM;
                }
                _RAMJetSelectedIndex = -1;
                OnPropertyChanged(() => RAMJetSelectedIndex);
            }
        }

        public int BPSelectedIndex
        {
            get { return _BPSelectedIndex; }
            set
            {
                if (value == 0)
                {

                    IsHideDialogVisible = true;
                    HideHomePageToolId = (int)ToolEnum.InstallBrowsingProtection;
                    LBDialog = LBDialogs.BCONFIRM;
                }

                _BPSelectedIndex = -1;
                OnPropertyChanged(() => BPSelectedIndex);
            }
        }

        public int BPFreeSelectedIndex
        {
            get { return _BPFreeSelectedIndex; }
            set
            {
                if (value == 0)
                {
                    IsHideDialogVisible = true;
                    HideHomePageToolId = (int)ToolEnum.InstallBrowsingProtectionFree;
                    LBDialog = LBDialogs.BCONFIRMFREE;
                }

                _BPFreeSelectedIndex = -1;
                OnPropertyChanged(() => BPFreeSelectedIndex);
            }
        }

        public int PowerSenseSelectedIndex
        {
            get { return _PowerSenseSelectedIndex; }
            set
            {
                if (value == 0)
                {

                }
                else if (value == 1)
                {
                   AppMessangerModel.IsPowerSenseEnabled = false;
                }
                _PowerSenseSelectedIndex = -1;
                OnPropertyChanged(() => PowerSenseSelectedIndex);
            }
        }

        public int AcceleWriteSelectedIndex
        {
            get { return _AcceleWriteSelectedIndex; }
            set
            {
                if (value == 0)
                {

                }
                else if (value == 1)
                {
                    AppMessangerModel.IsAcceleWriteEnabled = false;
                }
                _AcceleWriteSelectedIndex = -1;
                OnPropertyChanged(() => AcceleWriteSelectedIndex);
            }
        }

        public bool IsMemoryDefrag 
        { 
  			get { return _isMemoryDefrag; } 
  			set { SetProperty(ref _isMemoryDefrag, value, ()=>IsMemoryDefrag); }
        }

        public bool IsDiskDefrag 
        { 
  			get { return _isDiskDefrag; } 
  			set { SetProperty(ref _isDiskDefrag, value, ()=>IsDiskDefrag); }
        }

        public bool IsInternetCleaner 
        { 
  			get { return _isInternetCleaner; } 
  			set { SetProperty(ref _isInternetCleaner, value, ()=>IsInternetCleaner); }
        }

        public bool IsWindowsCleaner 
        { 
  			get { return _isWindowsCleaner; }
  			set { SetProperty(ref _isWindowsCleaner, value, ()=>IsWindowsCleaner); }
        }

        public bool IsRegistryTuner 
        { 
  			get { return _isRegistryTuner; } 
  			set { SetProperty(ref _isRegistryTuner, value, ()=>IsRegistryTuner); }
        }

        public bool IsNetBooster 
        { 
  			get { return _isNetBooster; } 
  			set { SetProperty(ref _isNetBooster, value, ()=>IsNetBooster); }
        }

        public bool IsSecurityOptimizer 
        { 
  			get { return _isSecurityOptimizer; } 
  			set { SetProperty(ref _isSecurityOptimizer, value, ()=>IsSecurityOptimizer); }
        }

        public bool IsStartupOptimizer 
        { 
  			get { return _isStartupOptimizer; } 
  			set { SetProperty(ref _isStartupOptimizer, value, ()=>IsStartupOptimizer); }
        }

        public bool IsPrivacyShield 
        { 
  			get { return _isPrivacyShield; } 
  			set { SetProperty(ref _isPrivacyShield, value, ()=>IsPrivacyShield); }
        }

        public bool IsRepairBrokenInternet 
        { 
  			get { return _isRepairBrokenInternet; } 
  			set { SetProperty(ref _isRepairBrokenInternet, value, ()=>IsRepairBrokenInternet); }
        }

        public bool IsStartupOptimizerRecommendation 
        { 
  			get { return _isStartupOptimizerRecommendation; } 
  			set { SetProperty(ref _isStartupOptimizerRecommendation, value, ()=>IsStartupOptimizerRecommendation); }
        }

        public bool IsRepairAll 
        { 
  			get { return _isRepairAll; } 
  			set { SetProperty(ref _isRepairAll, value, ()=>IsRepairAll); }
        }

        public bool IsRepairSelected 
        { 
  			get { return _isRepairSelected; } 
  			set { SetProperty(ref _isRepairSelected, value, ()=>IsRepairSelected); }
        }

        public bool IsRepairAllowed 
        { 
  			get { return _isRepairAllowed; } 
  			set { SetProperty(ref _isRepairAllowed, value, ()=>IsRepairAllowed); }
        }

        public bool IsScanOrExpired 
        { 
  			get { return _isScanOrExpired; } 
  			set { SetProperty(ref _isScanOrExpired, value, ()=>IsScanOrExpired); }
        }

        public bool ShowSubscriptionInfo
        {
            get { return _ShowSubscriptionInfo; }
            set { SetProperty(ref _ShowSubscriptionInfo, value, () => ShowSubscriptionInfo); }
        }

        public bool IsFixNow 
        { 
  			get { return _isFixNow; } 
  			set { SetProperty(ref _isFixNow, value, ()=>IsFixNow); }
        }

        public bool IsActivateNow 
        { 
  			get { return _isActivateNow; } 
  			set { SetProperty(ref _isActivateNow, value, ()=>IsActivateNow); }
        }

        public bool IsReactivateNow 
        { 
  			get { return _isReactivateNow; } 
  			set { SetProperty(ref _isReactivateNow, value, ()=>IsReactivateNow); }
        }

        public bool IsFreeToUpgrade 
        { 
  			get { return _IsFreeToUpgrade; }
            set { SetProperty(ref _IsFreeToUpgrade, value, () => IsFreeToUpgrade); }
        }

        public bool StartTrialButtonVisible
        {
            get { return _StartTrialButtonVisible; }
            set { SetProperty(ref _StartTrialButtonVisible, value, () => StartTrialButtonVisible); }
        }

        public bool ShowUpgradeButton
        {
            get { return _ShowUpgradeButton; }
            set { SetProperty(ref _ShowUpgradeButton, value, () => ShowUpgradeButton); }
        }

        public bool ShowUpgradeFreeButton
        {
            get { return _ShowUpgradeFreeButton; }
            set { SetProperty(ref _ShowUpgradeFreeButton, value, () => ShowUpgradeFreeButton); }
        }

        public string MemoryDefragToolResult 
        { 
            get { return _MemoryDefragToolResult; } 
            set 
            {
                if(!string.IsNullOrEmpty(MemoryDefrag.RecoveredMemoryFmt))
                    _MemoryDefragToolResult = string.Format(Resources.Optmized);
                else
                    _MemoryDefragToolResult = string.Format(MemoryDefrag.MemoryLoadFmt, 100-MemoryDefrag.MemoryLoad);

                OnPropertyChanged(() => MemoryDefragToolResult);
            }
        }

        public ToolResultModelBase RegCleaner
        {
            get { return _RegCleaner; }
            set { SetProperty(ref _RegCleaner, value, () => RegCleaner); }
        }

        public SecurityOptimizerToolResult SecurityOptimizer
        {
            get { return _SecurityOptimizer; }
            set { SetProperty(ref _SecurityOptimizer, value, () => SecurityOptimizer); }
        }

        public StoredPasswordsToolResult StoredPasswords
        {
            get { return _StoredPasswords; }
            set { SetProperty(ref _StoredPasswords, value, () => StoredPasswords); }
        }

        public PrivacyShieldToolResult PrivacyShield
        {
            get { return _PrivacyShield; }
            set { SetProperty(ref _PrivacyShield, value, () => PrivacyShield); }
        }

        public NetBoosterToolResult NetBooster
        {
            get { return _NetBooster; }
            set { SetProperty(ref _NetBooster, value, () => NetBooster); }
        }

        public DiskDefragToolResult DiskDefrag
        {
            get { return _DiskDefrag; }
            set { SetProperty(ref _DiskDefrag, value, () => DiskDefrag); }
        }
    }
}
