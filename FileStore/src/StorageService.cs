/// <summary>
/// Storage values of FileStore.
/// </summary>
public sealed class StorageService
{
    /// <summary>
    /// The folder between AppDataPaths.DataDirectory and the GUID folder of a file. It starts and
    /// ends with a separator, since DataDirectory has none at its end.
    /// </summary>
    public static string StorageFolder = "\\Storage\\";
}
