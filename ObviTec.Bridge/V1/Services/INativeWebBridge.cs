/*
 * Contract for a bridge that passes URL requests from web to native and JavascriptCallbacks from
 * native to web for a named module.
 */
using ObviTec.Bridge.V1.Models;

namespace ObviTec.Bridge.V1.Services
{
    public interface INativeWebBridge
    {
        string Protocol { get; }
        bool IsLoaded { get; }
        bool WebToNativeRequest(string url);
        bool NativeToWebRequest(string moduleName, JavascriptCallback jsCallback);
    }
}
