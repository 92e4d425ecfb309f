// Stand-in for Silverlight's dispatcher (System.Windows.Threading): a queue the host runs after each command.
using System;
using System.Collections.Generic;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private static readonly Queue<Action> queue = new Queue<Action>();

        internal static void Enqueue(Action action)
        {
            queue.Enqueue(action);
        }

        internal static void Clear()
        {
            queue.Clear();
        }

        internal static void RunAll()
        {
            while (queue.Count > 0)
            {
                queue.Dequeue()();
            }
        }
    }

    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Tick is never raised here, whereas Silverlight's timer fires it every Interval once
        /// started.
        /// </summary>
        public event EventHandler Tick;
    }
}
