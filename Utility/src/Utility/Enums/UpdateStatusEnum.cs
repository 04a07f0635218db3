namespace Utility.Enums
{
    /// <summary>
    /// Installed is 0, so an unset status reads as installed rather than available.
    /// </summary>
    public enum UpdateStatusEnum
    {
        /// <summary>
        /// Update installed
        /// </summary>
        Installed,
        /// <summary>
        /// Update available to be installed
        /// </summary>
        Available,
        /// <summary>
        /// Update Pending Reboot
        /// </summary>
        PendingReboot,
        /// <summary>
        /// Update failed
        /// </summary>
        Failed
    }
}
