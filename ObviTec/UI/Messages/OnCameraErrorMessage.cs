namespace ObviTec.UI.Messages
{
    /// <summary>
    /// Carries a camera error text; the camera page shows it when it arrives and again when it next
    /// appears.
    /// </summary>
    public class OnCameraErrorMessage
    {
        public string ErrorDescription { get; set; }
    }
}
