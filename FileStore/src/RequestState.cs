using System;
using System.Net;

/// <summary>
/// Request state definition.
/// </summary>
public sealed class RequestState
{
    /// <summary>
    /// HTTP web request.
    /// </summary>
    public HttpWebRequest Request;

    /// <summary>
    /// Request token.
    /// </summary>
    public string Token;

    /// <summary>
    /// Request time.
    /// </summary>
    public DateTime Timestamp;
}
