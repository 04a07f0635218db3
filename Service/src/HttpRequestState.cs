/*
 * Groups an outgoing HTTP request with its body text and creation time.
 */
using System;
using System.Configuration.Install;
using System.Data.SQLite;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using Utility;
using Utility.Enums;
using Utility.Model;
using Utility.Settings;
using WebSocket4Net;

public sealed class HttpRequestState
{
    public HttpWebRequest Request;
    public string RequestBody;
    public DateTime CreatedAt;
}
