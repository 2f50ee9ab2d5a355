/*
 * Carries an activity result's request code, result code and returned intent as one message
 * object.
 */
using Android.App;
using Android.Content;

namespace ObviTec.Droid.Core.Messages
{
    public class ActivityResultMessage
    {
        public int RequestCode { get; set; }
        public Result ResultCode { get; set; }
        public Intent Intent { get; set; }
    }
}
