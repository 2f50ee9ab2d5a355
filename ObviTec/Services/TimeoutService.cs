using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ObviTec.Services
{
    /// <summary>
    /// Both dictionaries are keyed by handle reference and are changed under a lock, since a
    /// timeout fires on a pool thread while Start or Cancel may run on another.
    /// </summary>
    public class TimeoutService : ITimeoutService
    {
        protected Dictionary<TimeoutHandle, CancellationTokenSource> _cancellationSources;
        protected Dictionary<TimeoutHandle, Task> _timeoutTasks;

        public TimeoutService()
        {
            _cancellationSources = new Dictionary<TimeoutHandle, CancellationTokenSource>();
            _timeoutTasks = new Dictionary<TimeoutHandle, Task>();
        }

        public TimeoutHandle Start(int millisecondsDelay, Action callback)
        {
            var handle = new TimeoutHandle();

            var cancellationSource = new CancellationTokenSource();
            var task = Task.Delay(millisecondsDelay, cancellationSource.Token);

            // Both are stored before the continuation is attached, so even a zero delay removes
            // the handle only after this.
            lock (_cancellationSources)
            {
                _cancellationSources[handle] = cancellationSource;
                _timeoutTasks[handle] = task;
            }

            // The continuation is given the same token, so cancelling before it starts prevents
            // the callback from running.
            task.ContinueWith(t =>
            {
                // The handle is removed before the callback runs, so a Cancel made from inside the
                // callback finds nothing and only cleans up.
                RemoveTimeout(handle);
                callback();
            }, cancellationSource.Token);

            return handle;
        }

        public void Cancel(TimeoutHandle handle)
        {
            lock (_cancellationSources)
            {
                // An unknown or already fired handle is still removed from both maps, which keeps
                // them consistent.
                if (!_cancellationSources.ContainsKey(handle) || !_timeoutTasks.ContainsKey(handle))
                {
                    RemoveTimeout(handle);
                    return;
                }

                var source = _cancellationSources[handle];

                // Cancelled even once the delay has completed, so a continuation that has not
                // started yet does not run.
                if (source.Token.CanBeCanceled)
                {
                    source.Cancel();
                }

                RemoveTimeout(handle);
            }
        }

        void RemoveTimeout(TimeoutHandle handle)
        {
            if (handle == null)
            {
                return;
            }

            lock (_cancellationSources)
            {
                if (_cancellationSources.ContainsKey(handle))
                {
                    _cancellationSources.Remove(handle);
                }

                if (_timeoutTasks.ContainsKey(handle))
                {
                    _timeoutTasks.Remove(handle);
                }
            }
        }
    }

    /// <summary>
    /// Opaque token whose identity alone keys a timeout.
    /// </summary>
    public class TimeoutHandle { }
}
