/*
 * Classifies a list entry, with implicit values NEW 0, UNCHANGED 1 and CHANGED 2.
 */
namespace Utility.Enums {
    public enum AppListType {
        NEW,
        UNCHANGED,
        CHANGED
    }
}
