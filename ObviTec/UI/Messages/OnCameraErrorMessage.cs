namespace ObviTec.UI.Messages
{
    /// <summary>
    /// Carries a camera error text; shown when the camera page next appears.
    /// </summary>
    public class OnCameraErrorMessage
    {
        public string ErrorDescription { get; set; }
    }
}
