// Stand-in for the management server, a host that is not rebuilt here. It listens on the loopback
// port that it is given, answers GET VerifyServer.ashx and every POST with 200, and appends each
// request it receives ("METHOD /path body") as a line to the given file, so that a run can be checked.
// Start: mono ManagementServer.exe PORT FILE
using System;
using System.IO;
using System.Net;
using System.Threading;

public static class ManagementServer
{
    private static readonly object FileLock = new object();

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("Listening on http://localhost:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string receivedFile)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (listener.IsListening)
                    Answer(listener.GetContext(), receivedFile);
            }
            catch (Exception)
            {
                // The listener was stopped
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context, string receivedFile)
    {
        string body;
        using (var reader = new StreamReader(context.Request.InputStream))
            body = reader.ReadToEnd();
        string path = context.Request.Url.AbsolutePath;
        lock (FileLock)
            File.AppendAllText(receivedFile, context.Request.HttpMethod + " " + path + " " + body.Replace("\n", " ") + "\n");
        bool known = context.Request.HttpMethod == "POST" || path.EndsWith("/VerifyServer.ashx");
        context.Response.StatusCode = known ? 200 : 404;
        context.Response.Close();
    }
}
