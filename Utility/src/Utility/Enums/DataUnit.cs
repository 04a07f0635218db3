/*
 * Data size units, with implicit values KB 0, MB 1 and GB 2.
 */
namespace Utility.Enums
{
    public enum DataUnit
    {
        KB, MB, GB
    }
}
