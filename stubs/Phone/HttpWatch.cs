// Stand-in for the phone's network activity indicator: counts the app's HTTP requests in flight through the
// "HttpHandlerDiagnosticListener" events System.Net.Http writes for every request (the app makes a new
// HttpClient per call, so no handler can be injected). The phone is not idle while a request is in flight.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
    {
        private const string ListenerName = "HttpHandlerDiagnosticListener";
        private const string RequestEvent = "System.Net.Http.Request";
        private const string ResponseEvent = "System.Net.Http.Response";

        private readonly IDisposable _allListeners;
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();
        private readonly Action _changed;
        private int _inFlight;
        private bool _disposed;

        public HttpWatch(Action changed)
        {
            _changed = changed;
            _allListeners = DiagnosticListener.AllListeners.Subscribe(this);
        }

        public int InFlight => Volatile.Read(ref _inFlight);

        /// <summary>Requests started since the watch began (for the device log).</summary>
        public int Started { get; private set; }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name != ListenerName)
                return;
            lock (_subscriptions)
            {
                if (_disposed)
                    return;
                _subscriptions.Add(listener.Subscribe(this, name => name == RequestEvent || name == ResponseEvent));
            }
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == RequestEvent)
            {
                Interlocked.Increment(ref _inFlight);
                Started++;
            }
            else if (value.Key == ResponseEvent)
            {
                Interlocked.Decrement(ref _inFlight);
                _changed?.Invoke();
            }
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }

        public void Dispose()
        {
            _allListeners.Dispose();
            lock (_subscriptions)
            {
                _disposed = true;
                foreach (var s in _subscriptions)
                    s.Dispose();
                _subscriptions.Clear();
            }
        }
    }
}
