namespace Utility.Enums {
    /// <summary>
    /// Type of message to be displayed in the system tray notification area
    /// </summary>
    public enum NotificationType {
        /// <summary>
        /// Used by IAgent.NotifyUser and IJob.NotifyUser; MESSAGE_RECEIVED is 0.
        /// </summary>
        MESSAGE_RECEIVED,
        MESSAGE_SENT,
        SHOW_TOAST,
        KeyboardLockTried
    }
}
