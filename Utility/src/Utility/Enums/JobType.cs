namespace Utility.Enums {
    /// <summary>
    /// Implicit values WINE 0, MILK 1, then Sending, Internal and Remote.
    /// </summary>
    public enum JobType {
        WINE,
        MILK,
        Sending,
        Internal,
        Remote
    }
}
