namespace Utility.Enums
{
    /// <summary>
    /// Online status of Agent and Nix service
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// online
        /// </summary>
        ONLINE,

        /// <summary>
        /// offline
        /// </summary>
        OFFLINE,

        /// <summary>
        /// stopped
        /// </summary>
        STOPPED
    }
}
