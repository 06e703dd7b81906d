/*
 * Bindable item holding a Row/Column position and a Percent value; Percent changes raise
 * PropertyChanged so bound views refresh.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace SM.LiveBoost
{
    public class Shape : NotificationObject
    {
        private uint percent;

        public int Row { get; set; }

        public int Column { get; set; }

        public Shape()
        {
        }

        public uint Percent
        {
            get
            {
                return this.percent;
            }
            set
            {
                // Skipping equal values avoids redundant change notifications to bound views.
                if (this.percent != value)
                {
                    this.percent = value;
                    base.RaisePropertyChanged<uint>(() => this.Percent);
                }
            }
        }
    }
}
