/*
 * Enumerable collection of web request handlers that accepts new registrations.
 */
using System.Collections.Generic;

namespace ObviTec.Droid.Core.Services
{
    public interface IWebRequestHandlerRegistry : IEnumerable<IWebRequestHandler>
    {
        void RegisterHandler(IWebRequestHandler requestHandler);
    }
}
