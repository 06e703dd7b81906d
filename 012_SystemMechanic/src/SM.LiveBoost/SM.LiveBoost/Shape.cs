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
                bool flag = this.percent != value;
                if (flag)
                {
                    this.percent = value;
                    base.RaisePropertyChanged<uint>(() => this.Percent);
                }
            }
        }
    }
}
