/*
 * A bindable language menu entry. Each setter stores its value and raises PropertyChanged, even
 * when the value is unchanged, so a bound menu item refreshes. ShellViewModel fills Header with a
 * culture's native name and CommandParameter with that culture's name, which is passed back when
 * the entry is chosen.
 */
using System.Windows;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using talnenia.Common;
using talnenia.Infrastructure;

namespace SystemMechanic.ViewModels
{
    public class LangMenu : NotificationObject
    {
        private string _header;
        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                RaisePropertyChanged(() => Header);
            }
        }

        private string _commandParameter;
        public string CommandParameter
        {
            get { return _commandParameter; }
            set
            {
                _commandParameter = value;
                RaisePropertyChanged(() => CommandParameter);
            }
        }

        /// <summary>
        /// Starts true, so a new entry is usable unless something clears it.
        /// </summary>
        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// ShellViewModel.SetLanguage clears this on every entry and then sets it on each entry
        /// whose CommandParameter exactly equals the applied language.
        /// </summary>
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }
    }
}
