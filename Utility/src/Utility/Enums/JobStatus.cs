/*
 * Job stage, with implicit values SCHEDULED 0, DISPATCHED 1 and INPROGRESS 2.
 */
namespace Utility.Enums {
    public enum JobStatus {
        SCHEDULED,
        DISPATCHED,
        INPROGRESS
    }
}
