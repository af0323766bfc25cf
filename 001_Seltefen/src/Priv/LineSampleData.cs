/*
 * The samples of the correction line shown by the line charts.
 */
using System.ComponentModel;

namespace Seltefen.Priv
{
    public class LineSampleData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Re-announces every property, so that the charts redraw.</summary>
        public void ForceUPropertyChangedEvent()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }

    public partial class ViewModelOne
    {
        public LineSampleData LineSampleData { get; } = new LineSampleData();
    }
}
