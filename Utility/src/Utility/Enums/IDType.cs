/*
 * Kind of device identifier. NONE is 0 and so the default value, and SYSTEMID is 3.
 */
namespace Utility.Enums
{
    public enum IDType
    {
        NONE, IMEI, UUID, SYSTEMID
    }
}
