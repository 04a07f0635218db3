/*
 * Picks one of two target applications, with implicit values 0 and 1.
 */
namespace Utility.Enums {
    public enum ApplicationType {
        SURELOCK,
        SUREVIDEO
    }
}
