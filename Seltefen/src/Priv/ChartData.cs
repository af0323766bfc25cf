/*
 * The time axis of the scope when a recording is shown: the time window of each chart, the window
 * in use (XTic) and the range of the slider that scrolls the recording.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Priv
{
    public class ChartData
    {
        /// <summary>The scope's charts, keyed 0..5 in the order the program stacks them (time, pressure, voltage, temperature, OBD, RPM).</summary>
        public const int Charts = 6;

        /// <summary>The window of a chart: ten seconds, as the charts scroll.</summary>
        public static readonly TimeSpan Window = TimeSpan.FromSeconds(10);

        public ChartData()
        {
            for (int i = 0; i < Charts; i++)
                goChartTimeSpan.Add(i, Window);
        }

        /// <summary>The time window of each chart.</summary>
        public Dictionary<int, object> goChartTimeSpan { get; set; } = new Dictionary<int, object>();

        /// <summary>The time window in use.</summary>
        public Parametro XTic { get; } = new Held("XTic");

        public int Minimum { get; private set; }
        public int TickFrequency { get; private set; }
        public double Maximum { get; private set; }

        /// <summary>The slider over a recording: from minimum to maximum seconds, in steps of tickFrequency.</summary>
        public void Load(int minimum, int tickFrequency, double maximum)
        {
            Minimum = minimum;
            TickFrequency = tickFrequency;
            Maximum = maximum;
        }

        /// <summary>A parameter of the program alone: it keeps the value it is given.</summary>
        private class Held : ParametroEx
        {
            public Held(string name)
            {
                ParameterName = name;
            }
        }
    }
}
