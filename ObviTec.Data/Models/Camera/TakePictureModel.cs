/*
 * Plain data holder with a single Url string and no behavior.
 */
namespace ObviTec.Data.Models.Camera
{
    public class TakePictureModel
    {
        public string Url { get; set; }
    }
}
