/*
 * Holds web request handlers in registration order and keeps duplicates. Being a List, it can be
 * enumerated directly to find the first handler that accepts a URL.
 */
using System.Collections.Generic;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Web request handler registry.
    /// </summary>
    public class WebRequestHandlerRegistry : List<IWebRequestHandler>, IWebRequestHandlerRegistry
    {
        public void RegisterHandler(IWebRequestHandler requestHandler)
        {
            Add(requestHandler);
        }
    }
}
