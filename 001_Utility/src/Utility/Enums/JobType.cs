namespace Utility.Enums {
    /// <summary>
    /// Two values only, implicit WINE 0 and MILK 1.
    /// </summary>
    public enum JobType {
        WINE,
        MILK
    }
}
