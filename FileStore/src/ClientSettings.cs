/// <summary>
/// Device run mode setting model definition.
/// </summary>
public sealed class ClientSettings
{
    /// <summary>
    /// Create a new instance of ClientSettings class.
    /// </summary>
    public ClientSettings()
    {
        // Permissions default to true. Newtonsoft.Json builds through this constructor, so they
        // stay true when saved JSON lacks these fields.
        DeletePermission = true;
        UploadPermission = true;
    }

    /// <summary>
    /// Server path.
    /// </summary>
    public string ServerPath { get; set; }

    /// <summary>
    /// Device ID.
    /// </summary>
    public string DeviceID { get; set; }

    /// <summary>
    /// Device User ID.
    /// </summary>
    public string DeviceUserID { get; set; }

    /// <summary>
    /// Customer ID.
    /// </summary>
    public string CustomerID { get; set; }

    /// <summary>
    /// Allow deleting files in Sharing folder.
    /// </summary>
    public bool DeletePermission { get; set; }

    /// <summary>
    /// Allow sharing files in Sharing folder.
    /// </summary>
    public bool UploadPermission { get; set; }
}
