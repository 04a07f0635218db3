namespace NetFwTypeLib {
    /// <summary>
    /// NET_FW_RULE_DIRECTION_
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_RULE_DIRECTION_")]
    public enum NET_FW_RULE_DIRECTION_ {
        /// <summary>
        /// NET_FW_RULE_DIR_IN (1)
        /// </summary>
        NET_FW_RULE_DIR_IN = 1,

        /// <summary>
        /// NET_FW_RULE_DIR_OUT (2)
        /// </summary>
        NET_FW_RULE_DIR_OUT = 2,

        /// <summary>
        /// NET_FW_RULE_DIR_MAX (3)
        /// </summary>
        NET_FW_RULE_DIR_MAX = 3,
    }
}
