// Stand-in for the phone's view of the app's background work: counts the thread-pool tasks that the app's main
// thread starts (each SQLite call of sqlite-net's async connection, a JSON conversion) and that have not ended, through
// the task events the runtime writes ("System.Threading.Tasks.TplEventSource"). Such a task sits neither in the main
// loop's queue nor in the pool's, so the phone is not idle while one runs, however long it takes.
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Threading;

namespace Phone
{
    internal sealed class TaskWatch : EventListener
    {
        private const string TaskEventSource = "System.Threading.Tasks.TplEventSource";
        // The source's keywords "Tasks" (a task is queued) and "TaskStops" (a task has run).
        private const EventKeywords TaskKeywords = (EventKeywords)(0x2 | 0x40);

        private readonly HashSet<int> _running = new HashSet<int>();
        private Thread _mainThread;

        public TaskWatch(Thread mainThread)
        {
            _mainThread = mainThread;
        }

        public int Running
        {
            get
            {
                lock (_running)
                    return _running.Count;
            }
        }

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == TaskEventSource)
                EnableEvents(source, EventLevel.Informational, TaskKeywords);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            // Events may come while the base constructor runs, before the main thread is known.
            if (_mainThread == null || e.PayloadNames == null)
                return;
            var index = e.PayloadNames.IndexOf("TaskID");
            if (index < 0)
                return;
            var taskId = (int)e.Payload[index];
            if (e.EventName == "TaskScheduled" && Thread.CurrentThread == _mainThread)
            {
                lock (_running)
                    _running.Add(taskId);
            }
            else if (e.EventName == "TaskCompleted")
            {
                lock (_running)
                    _running.Remove(taskId);
            }
        }

        public override void Dispose()
        {
            _mainThread = null;
            base.Dispose();
        }
    }
}
