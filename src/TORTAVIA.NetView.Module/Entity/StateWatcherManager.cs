/*
 * Keeps, for each watcher type T, one shared list of watchers and one timer that triggers them all
 * every five seconds. Because the fields are static in a generic class, each closed
 * StateWatcherManager<T> has its own timer and its own list. StartWatch registers a watcher and
 * starts the timer when needed. StopWatch unregisters it and stops the timer once the list is
 * empty.
 */
using TORTAVIA.NetView.Proxy;
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Timers;

namespace TORTAVIA.NetView.Module.Entity
{
    internal class StateWatcherManager<T> where T : ITimerTriggerStateWatcher
    {
        private static Timer m_WatchTimer;

        public static Timer WatchTimer
        {
            get
            {
                return StateWatcherManager<T>.m_WatchTimer;
            }
            set
            {
                StateWatcherManager<T>.m_WatchTimer = value;
            }
        }

        private static IList<T> m_StateWatcherItems;

        public static IList<T> StateWatcherItems
        {
            get
            {
                if (StateWatcherManager<T>.m_StateWatcherItems == null)
                {
                    StateWatcherManager<T>.m_StateWatcherItems = new List<T>();
                }
                return StateWatcherManager<T>.m_StateWatcherItems;
            }
        }


        /// <summary>
        /// Runs on the timer's callback thread and also directly from StartWatch. An exception from
        /// one watcher is logged and ends that pass, so the watchers after it wait for the next
        /// tick.
        /// </summary>
        private static void WatchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                foreach (T var in StateWatcherManager<T>.StateWatcherItems)
                {
                    var.Trigger();
                }
            }
            catch (System.Exception exception)
            {
                LoggingService.Error(exception);
            }
        }

        public static void StartWatch(T t)
        {
            // The timer is created once per T and reused after it is stopped.
            if (StateWatcherManager<T>.WatchTimer == null)
            {
                StateWatcherManager<T>.m_WatchTimer = new Timer();
                StateWatcherManager<T>.m_WatchTimer.Interval = 5000.0;
                StateWatcherManager<T>.m_WatchTimer.Elapsed += StateWatcherManager<T>.WatchTimer_Elapsed;
            }
            // Duplicates are ignored, so a single StopWatch removes a watcher however many times
            // it was started.
            if (!StateWatcherManager<T>.StateWatcherItems.Contains(t))
            {
                StateWatcherManager<T>.StateWatcherItems.Add(t);
            }






            // On the first start, or on a restart after the list emptied, every watcher is
            // triggered at once instead of after the first interval.
            if (!StateWatcherManager<T>.WatchTimer.Enabled)
            {
                StateWatcherManager<T>.WatchTimer.Enabled = true;
                StateWatcherManager<T>.WatchTimer_Elapsed(null, null);
            }
        }

        public static void StopWatch(T t)
        {
            StateWatcherManager<T>.StateWatcherItems.Remove(t);





            if (StateWatcherManager<T>.StateWatcherItems.Count == 0)
            {
                StateWatcherManager<T>.WatchTimer.Enabled = false;
            }
        }
    }

}
