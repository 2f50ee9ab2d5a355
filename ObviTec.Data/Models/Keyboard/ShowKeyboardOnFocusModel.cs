/*
 * Plain data holder with a single Enabled flag and no behavior.
 */
namespace ObviTec.Data.Models.Keyboard
{
    public class ShowKeyboardOnFocusModel
    {
        public bool Enabled { get; set; }
    }
}
