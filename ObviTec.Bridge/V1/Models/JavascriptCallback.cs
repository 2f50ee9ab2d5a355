/*
 * Names a JavaScript function and its string arguments for a native-to-web call.
 */
namespace ObviTec.Bridge.V1.Models
{
    public class JavascriptCallback
    {
        public string FunctionName { get; set; }
        public string[] Args { get; set; }
    }
}
