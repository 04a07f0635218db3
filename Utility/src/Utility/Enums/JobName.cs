namespace Utility.Enums {
    /// <summary>
    /// Implicit values run 0 to 17; append new names to keep numbers.
    /// </summary>
    public enum JobName {
        DEVICEINFO,
        LOCATIONINFO,
        NIXMESSAGE,
        DATAUSAGE,
        SENDMAIL,
        SENDMAILALERT,
        ANALYTICS,
        JOBACK,
        JOBPROGRESSACK,
        JOBDOWNLOADPROGRESSACK,
        INSTALL,
        OSUPDATESINFO,
        Startup,
        Policy,
        Update,
        Reboot,
        Initial,
        Transformed
    }
}
