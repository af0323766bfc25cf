/*
 * Progress of loading the scope's lines (Min to Max, Now done so far), notified so that a progress
 * bar bound to it follows.
 */
using System.ComponentModel;

namespace GalneLix
{
    public class LoadLine : INotifyPropertyChanged
    {
        private int min;
        private int max;
        private int now;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Min
        {
            get { return min; }
            set { min = value; Changed(nameof(Min)); }
        }

        public int Max
        {
            get { return max; }
            set { max = value; Changed(nameof(Max)); }
        }

        public int Now
        {
            get { return now; }
            set { now = value; Changed(nameof(Now)); }
        }

        private void Changed(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
