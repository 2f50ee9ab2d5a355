/*
 * Carries a script string in Javascript and, unlike BridgeRequestBase subclasses, has no Model.
 */
namespace ObviTec.Data.Messages
{
    public class EvaluateJavascriptBridgeRequest
    {
        public string Javascript { get; set; }
    }
}
