using System;
using System.IO;

/// <summary>
/// Path values of FileStore.
/// </summary>
public sealed class AppDataPaths
{
    /// <summary>
    /// A machine-wide folder under ProgramData shared by all users; ResetDeviceRunModeModel empties
    /// it entirely.
    /// </summary>
    public static string DataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SDK_API\\ProgramStore");
}
