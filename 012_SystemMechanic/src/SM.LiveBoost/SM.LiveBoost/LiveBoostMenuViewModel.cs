/*
 * The view model behind the LiveBoost menu. Each of its two commands opens a view through
 * AppContext.DisplayView and then sets that item's focus flag. Expanding the menu group also opens
 * the Real-time Status view. The focus setters ignore the assigned value and raise a change from
 * false to true, so bound views react even when the flag was already true.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SMCommon;
using talnenia.Infrastructure;

namespace SM.LiveBoost
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so menu state is not shared
    /// between importers.
    /// </summary>
    [Export(typeof(LiveBoostMenuViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LiveBoostMenuViewModel : BindableBase
    {
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Backing field for LiveBoostExpanded.
        /// </summary>
        private bool _DD;

        private bool _RealTimeSelected;

        private bool _ManagePowerSenseSelected;

        /// <summary>
        /// Real-time Status command
        /// </summary>
        public DelegateCommand RealTimeStausCommand { get; private set; }

        /// <summary>
        /// Manage Power Sense command
        /// </summary>
        public DelegateCommand ManagePowerSenseCommand { get; private set; }

        /// <summary>
        /// Expands the LiveBoost menu group
        /// </summary>
        public bool LiveBoostExpanded
        {
            get { return this._DD; }
            set
            {
                // This check stops repeated assignments of the same value from raising
                // notifications again and from reopening the view.
                if (this._DD != value)
                {
                    this._DD = value;
                    OnPropertyChanged(() => LiveBoostExpanded);
                    // Only expanding the group opens Real-time Status. Collapsing it only raises
                    // the change notification.
                    if (value) OnLBRealTimeStatusClicked();
                }

            }
        }

        /// <summary>
        /// Real-time Status clicked
        /// </summary>
        public bool IsRealTimeStatusFocused
        {
            get { return this._RealTimeSelected; }
            set
            {
                // The assigned value is ignored. Briefly notifying false before true makes the
                // binding see a real change on every set.
                this._RealTimeSelected = false;
                OnPropertyChanged(() => IsRealTimeStatusFocused);
                this._RealTimeSelected = true;
                OnPropertyChanged(() => IsRealTimeStatusFocused);
            }
        }

        /// <summary>
        /// Manage Power Sense clicked
        /// </summary>
        public bool IsManagePowerSenseFocused
        {
            get { return this._ManagePowerSenseSelected; }
            set
            {
                this._ManagePowerSenseSelected = false;
                OnPropertyChanged(() => IsManagePowerSenseFocused);
                this._ManagePowerSenseSelected = true;
                OnPropertyChanged(() => IsManagePowerSenseFocused);
            }
        }

        [ImportingConstructor]
        public LiveBoostMenuViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            // Register commands
            this.RealTimeStausCommand = new DelegateCommand(this.OnLBRealTimeStatusClicked);
            this.ManagePowerSenseCommand = new DelegateCommand(this.OnLBManagePowerSenseClicked);
        }

        private void OnLBRealTimeStatusClicked()
        {
            // Unlike Manage Power Sense, this view context carries the aggregator's
            // LBRealTimeSelectedEvent instead of null.
            AppContext.DisplayView(new ViewContext(Const._LBRealTimeStatus, "", this.eventAggregator.GetEvent<LBRealTimeSelectedEvent>(), 5), true);
            IsRealTimeStatusFocused = true;
        }

        private void OnLBManagePowerSenseClicked()
        {
            AppContext.DisplayView(new ViewContext(Const._LBManagePowerSense, "", null, 0), true);
            IsManagePowerSenseFocused = true;
        }
    }
}
