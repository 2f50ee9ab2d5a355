using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ObviTec.Services
{
    /// <summary>
    /// Both dictionaries are keyed by handle reference and are not synchronized, so calls should
    /// come from one thread.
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
            _cancellationSources[handle] = cancellationSource;

            var task = Task.Delay(millisecondsDelay, cancellationSource.Token);

            // The continuation is given the same token, so cancelling before the delay ends
            // prevents the callback from running.
            task.ContinueWith(t =>
            {
                // The handle is removed before the callback runs, so a Cancel made from inside the
                // callback finds nothing and only cleans up.
                RemoveTimeout(handle);
                callback();
            }, cancellationSource.Token);

            // This is stored after the continuation is attached, so a zero delay may fire and
            // remove the handle before this line re-adds the task.
            _timeoutTasks[handle] = task;

            return handle;
        }

        public void Cancel(TimeoutHandle handle)
        {
            // An unknown or already fired handle is still removed from both maps, which keeps them
            // consistent.
            if (!_cancellationSources.ContainsKey(handle) || !_timeoutTasks.ContainsKey(handle))
            {
                RemoveTimeout(handle);
                return;
            }

            var task = _timeoutTasks[handle];
            var source = _cancellationSources[handle];

            // Cancellation is skipped once the delay has completed.
            if (source.Token.CanBeCanceled && !task.IsCompleted)
            {
                source.Cancel();
            }

            RemoveTimeout(handle);
        }

        void RemoveTimeout(TimeoutHandle handle)
        {
            if (handle == null)
            {
                return;
            }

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

    /// <summary>
    /// Opaque token whose identity alone keys a timeout.
    /// </summary>
    public class TimeoutHandle { }
}
