/*
 * Declares starting a delayed callback, which returns a handle that Cancel accepts.
 */
using System;

namespace ObviTec.Services
{
    public interface ITimeoutService
    {
        TimeoutHandle Start(int millisecondsDelay, Action callback);

        void Cancel(TimeoutHandle handle);
    }
}
