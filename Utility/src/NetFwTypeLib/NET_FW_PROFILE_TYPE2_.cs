namespace NetFwTypeLib {
    /// <summary>
    /// NET_FW_PROFILE_TYPE2_
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_PROFILE_TYPE2_")]
    public enum NET_FW_PROFILE_TYPE2_ {
        /// <summary>
        /// NET_FW_PROFILE2_DOMAIN (1)
        /// </summary>
        NET_FW_PROFILE2_DOMAIN = 1,

        /// <summary>
        /// NET_FW_PROFILE2_PRIVATE (2)
        /// </summary>
        NET_FW_PROFILE2_PRIVATE = 2,

        /// <summary>
        /// NET_FW_PROFILE2_PUBLIC (4)
        /// </summary>
        NET_FW_PROFILE2_PUBLIC = 4,

        /// <summary>
        /// NET_FW_PROFILE2_ALL (2147483647)
        /// </summary>
        NET_FW_PROFILE2_ALL = 2147483647,
    }
}
