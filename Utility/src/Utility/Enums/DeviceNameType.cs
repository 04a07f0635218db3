/*
 * Source of a device's name, with implicit values from MachineName 0 to DisplayName 3.
 */
namespace Utility.Enums
{
    public enum DeviceNameType
    {
        MachineName,
        MacAddress,
        Manual,
        DisplayName
    }
}
