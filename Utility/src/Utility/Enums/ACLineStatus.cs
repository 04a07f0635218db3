namespace Utility.Enums {
    /// <summary>
    /// The AC power status of the system. Power states include online, offline, and unknown
    /// </summary>
    public enum ACLineStatus : byte {
        /// <summary>
        /// Offline mode
        /// </summary>
        Offline = 0,

        /// <summary>
        /// Online mode
        /// </summary>
        Online = 1,

        /// <summary>
        /// Unknown mode
        /// </summary>
        Unknown = 255
    }
}
