namespace SM.LiveBoost
{
    /// <summary>
    /// Bindable row for one power profile; every setter goes through SetProperty for change
    /// notification.
    /// </summary>
    public class PowerProfile : SMCommon.BindableBase
    {
        private string _name;

        /// <summary>
        /// Use this property to get/set the value for the Name property.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        // This is for accessing the translated string.
        private string _displayName;

        /// <summary>
        /// Use this property to get/set the value for the DisplayName property.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { SetProperty(ref _displayName, value); }
        }

        private string _status;

        /// <summary>
        /// Use this property to get/set the value for the Status property.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        // This is for binding in the list. Changed when the profile is selected/unselected.
        private System.Windows.FontWeight _isSelected;

        /// <summary>
        /// Use this property to get/set the value for the IsSelected property.
        /// </summary>
        public System.Windows.FontWeight IsSelected
        {
            // Selection is carried as a font weight so the list can bind it directly; the
            // constructor starts it at Normal.
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        private bool _isEnabled;

        /// <summary>
        /// Use this property to get/set the value for the IsEnabled property.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        // The profiles will include a list of processes to stop/restart.
        private System.Collections.Generic.List<string> _processList;

        /// <summary>
        /// Use this property to get/set the value for the ProcessList property.
        /// </summary>
        public System.Collections.Generic.List<string> ProcessList
        {
            // Null until assigned. Edits made inside the list raise no notification; only
            // assigning the property goes through SetProperty.
            get { return _processList; }
            set { SetProperty(ref _processList, value); }
        }

        private System.Windows.Visibility _visibility;

        /// <summary>
        /// Not set by the constructor, so it starts at the enum default, Visible.
        /// </summary>
        public System.Windows.Visibility DetailVisibility
        {
            get { return _visibility; }
            set { SetProperty(ref _visibility, value); }
        }

        /// <summary>
        /// New profiles start unselected and enabled, with the localized currently-inactive status
        /// text.
        /// </summary>
        public PowerProfile()
        {
            IsSelected = System.Windows.FontWeights.Normal;
            Status = talnenia.Resources.Resources.Resources.LB_MPS_CurrentlyInactive;
            IsEnabled = true;
        }


    }
}
