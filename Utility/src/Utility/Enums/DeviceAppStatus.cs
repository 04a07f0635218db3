/*
 * Device state, with implicit values LOCKED 0 and UNLOCKED 1.
 */
namespace Utility.Enums {
    public enum DeviceAppStatus {
        LOCKED,
        UNLOCKED
    }
}
