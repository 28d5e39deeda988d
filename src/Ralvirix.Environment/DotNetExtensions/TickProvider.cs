using System;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Ralvirix.Environment.DotNetExtensions
{
    /// <summary>
    /// Singleton providing a clock-ticker which is triggered at well specified time periods.
    /// This ensures that only a single timer is created for a given time period, which
    /// is really useful, as otherwise many parallel background threads happen to consume
    /// uncontrolled CPU processing power (80% being a frequently observed consumption value).
    /// </summary>
    public class TickProvider
    {
        /// <summary>
        /// Time between two ticks at 100ms
        /// </summary>
        public static readonly TimeSpan INTERVAL_100_MS = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Time between two ticks at 40ms
        /// </summary>
        public static readonly TimeSpan INTERVAL_40_MS = TimeSpan.FromMilliseconds(40);

        /// <summary>
        /// Time between two ticks at  16ms, e.g. targeting 60Hz for emulator update rate
        /// </summary>
        public static readonly TimeSpan INTERVAL_16_MS = TimeSpan.FromMilliseconds(16);

        public static TickProvider Instance { get { return _Instance ?? (_Instance = new TickProvider()); } }
        protected static TickProvider _Instance = null;

        public void Add(EventHandler pHandler, TimeSpan pInterval)
        {
            DispatcherTimer aTimer = null;
            // Keyed by Ticks, so equal intervals share one timer; 16 ms is 160,000 ticks of 100
            // ns.
            if (!_IntervalToTimer.TryGetValue(pInterval.Ticks, out aTimer))
            {
                // The timer binds to the calling thread's dispatcher, so handlers for this
                // interval run on the thread that first added one.
                aTimer = new DispatcherTimer();
                aTimer.Interval = pInterval;
                aTimer.Start();
                _IntervalToTimer[pInterval.Ticks] = aTimer;
            }
            // Adding the same handler twice makes it fire twice per tick.
            aTimer.Tick += pHandler;
        }

        public void Remove(EventHandler pHandler, TimeSpan pInterval)
        {
            DispatcherTimer aTimer = null;
            // An interval never added is ignored; otherwise the timer keeps running and stays
            // mapped after its last handler goes.
            if (!_IntervalToTimer.TryGetValue(pInterval.Ticks, out aTimer))
                return;
            aTimer.Tick -= pHandler;
        }

        protected Dictionary<long, DispatcherTimer> _IntervalToTimer = new Dictionary<long, DispatcherTimer>();
    }
}
