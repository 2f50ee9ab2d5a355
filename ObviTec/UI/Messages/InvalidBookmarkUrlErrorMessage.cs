/*
 * Sent with the rejected URL when a new bookmark fails validation.
 */
namespace ObviTec.UI.Messages
{
    public class InvalidBookmarkUrlErrorMessage
    {
        public string Url { get; set; }
    }
}
