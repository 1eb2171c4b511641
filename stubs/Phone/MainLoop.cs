// Stand-in for the phone's main (UI) thread looper: a single-threaded SynchronizationContext whose queue
// is pumped on the thread that starts the app. Forms.Init (stubs/Android) captures it, so
// Device.BeginInvokeOnMainThread, timers and every await continuation of the app run here, one at a time.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Phone
{
    public sealed class MainLoop : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> _queue =
            new Queue<(SendOrPostCallback, object)>();
        private readonly object _gate = new object();

        public MainLoop(Thread thread)
        {
            Thread = thread;
        }

        public Thread Thread { get; }

        /// <summary>Called with the exception a work item threw (an async void method of the app failing).</summary>
        public Action<Exception> Crashed { get; set; }

        public int Pending
        {
            get { lock (_gate) return _queue.Count; }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_gate)
            {
                _queue.Enqueue((d, state));
                Monitor.PulseAll(_gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the queued work items (and those they queue) until the queue is empty; returns how many ran.</summary>
        public int RunPending()
        {
            var ran = 0;
            while (true)
            {
                (SendOrPostCallback callback, object state) item;
                lock (_gate)
                {
                    if (_queue.Count == 0)
                        return ran;
                    item = _queue.Dequeue();
                }

                ran++;
                var previous = Current;
                SetSynchronizationContext(this);
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Crashed?.Invoke(e);
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }

        /// <summary>Blocks until work is queued or the timeout passes.</summary>
        public void WaitForWork(TimeSpan timeout)
        {
            lock (_gate)
            {
                if (_queue.Count == 0)
                    Monitor.Wait(_gate, timeout);
            }
        }

        /// <summary>Wakes a WaitForWork (e.g. when an HTTP request ends).</summary>
        public void Wake()
        {
            lock (_gate)
                Monitor.PulseAll(_gate);
        }
    }
}
