/*
 * Lists flash states; FLASH_NOT_SUPPORTED is zero, so it is the default value.
 */
namespace ObviTec.UI.Models
{
    public enum FlashMode
    {
        FLASH_NOT_SUPPORTED,
        FLASH_OFF,
        FLASH_ON,
        FLASH_AUTO
    }
}
