/*
 * Enum of activity request codes; picking a photo from the library uses 1.
 */
namespace ObviTec.Droid.Core
{
    public enum ActivityRequestCodes
    {
        PhotoLibrarySelectPhoto = 1
    }
}
