/*
 * The live feed of the scope: each sampling cycle leaves one ValueLine per scope parameter in
 * samples, then tells the subscribed charts that the batch is complete.
 */
using System;
using System.Collections.Generic;

namespace Seltefen
{
    /// <summary>Who a sample belongs to (the parameter name) and the value to draw.</summary>
    public class IDSender
    {
        public string IDsender { get; set; }
        public double ValueChart { get; set; }
    }

    /// <summary>One sample of one parameter at a time of the recording.</summary>
    public class ValueLine
    {
        public IDSender IDSender { get; set; }
        public TimeSpan Time { get; set; }
    }

    public class ChartDiProva : IObservable<ValueLine>
    {
        private readonly List<IObserver<ValueLine>> observers = new List<IObserver<ValueLine>>();

        /// <summary>The samples of the last cycle.</summary>
        public List<ValueLine> samples { get; set; } = new List<ValueLine>();

        public IDisposable Subscribe(IObserver<ValueLine> observer)
        {
            lock (observers)
                if (!observers.Contains(observer))
                    observers.Add(observer);
            return new Unsubscriber(observers, observer);
        }

        /// <summary>A new batch is in samples.</summary>
        internal void Completed()
        {
            IObserver<ValueLine>[] list;
            lock (observers)
                list = observers.ToArray();
            foreach (IObserver<ValueLine> o in list)
                o.OnCompleted();
        }

        private class Unsubscriber : IDisposable
        {
            private readonly List<IObserver<ValueLine>> observers;
            private readonly IObserver<ValueLine> observer;

            public Unsubscriber(List<IObserver<ValueLine>> observers, IObserver<ValueLine> observer)
            {
                this.observers = observers;
                this.observer = observer;
            }

            public void Dispose()
            {
                lock (observers)
                    observers.Remove(observer);
            }
        }
    }
}
