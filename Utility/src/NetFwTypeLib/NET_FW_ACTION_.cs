namespace NetFwTypeLib {
    /// <summary>
    /// NET_FW_ACTION_
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_ACTION_")]
    public enum NET_FW_ACTION_ {
        /// <summary>
        /// NET_FW_ACTION_BLOCK (0)
        /// </summary>
        NET_FW_ACTION_BLOCK = 0,

        /// <summary>
        /// NET_FW_ACTION_ALLOW (1)
        /// </summary>
        NET_FW_ACTION_ALLOW = 1,

        /// <summary>
        /// NET_FW_ACTION_MAX (2)
        /// </summary>
        NET_FW_ACTION_MAX = 2,
    }
}
