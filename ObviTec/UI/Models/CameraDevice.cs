/*
 * Lists the two camera positions; Rear is zero, so it is the default value.
 */
namespace ObviTec.UI.Models
{
    public enum CameraDevice
    {
        Rear, Front
    }
}
