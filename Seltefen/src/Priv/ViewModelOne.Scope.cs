/*
 * The scope of the view model: the recorder of the firmware in use, made at its first use, its
 * lines, and the time axis of a recording shown.
 */
using System.Collections.Generic;

namespace Seltefen.Priv
{
    public partial class ViewModelOne
    {
        private readonly object scopeLock = new object();
        private Seltefen.Scope.Scope scope;

        /// <summary>The recorder; made at its first use for the firmware in use and the mask read.</summary>
        public Seltefen.Scope.Scope Scope
        {
            get
            {
                lock (scopeLock)
                    return scope ?? (scope = new Seltefen.Scope.Scope(FirmManager.FirmwareInUse, FirmManager.MaskRead));
            }
            set
            {
                lock (scopeLock)
                    scope = value;
            }
        }

        /// <summary>The lines of the recorder in use.</summary>
        public List<ChartSeriesData> ChartSeriesDataList => Scope.Series;

        public ChartData ChartData { get; } = new ChartData();
    }
}
