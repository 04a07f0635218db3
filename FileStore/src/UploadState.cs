/// <summary>
/// Transfer state of a policy item.
/// </summary>
public enum UploadState
{
    Completed
}
