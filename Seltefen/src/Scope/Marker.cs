/*
 * A mark on a scope recording: its time, the user's comment, the communication timer when it was
 * made and its kind.
 */
using System;

namespace Seltefen.Scope
{
    public class Marker
    {
        /// <summary>Kinds: the start and the stop of a recording, set by the Scope; the user's marks.</summary>
        public const int TypeStart = 0;
        public const int TypeStop = 1;
        public const int TypeUser = 2;

        /// <summary>Time since the start of the recording.</summary>
        public TimeSpan Value { get; set; }
        public string Comment { get; set; }
        public double TickTimerApi { get; set; }
        public int Type { get; set; }
    }
}
