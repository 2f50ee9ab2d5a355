/*
 * Plain data holding CalvefenCameraHeight and CalvefenCameraWidth as integers.
 */
using ObviTec.UI.Models;
using ObviTec.Data.Models;

namespace ObviTec.UI.Models
{
    public class ServerOptions
    {
        public int CalvefenCameraHeight { get; set; }
        public int CalvefenCameraWidth { get; set; }
    }
}
