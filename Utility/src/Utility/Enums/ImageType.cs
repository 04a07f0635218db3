/*
 * Image encoding choice. JPEG is 0 and so the default value.
 */
namespace Utility.Enums
{
    public enum ImageType
    {
        JPEG, PNG, WEBP
    }
}
