/*
 * Carries the outcome of a bridge Create call, with error text on failure.
 */
namespace ObviTec.BridgeLoader
{
    public class CreateBridgeResult
    {
        public bool Success { get; set; }
        public string ErrorText { get; set; }
    }
}
