/*
 * Network interface kind. Unknown is 0, so unset fields read as Unknown.
 */
namespace Utility.Enums {
    public enum InterfaceType {
        Unknown,
        Ethernet,
        Wireless
    }
}
