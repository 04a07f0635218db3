using FileStore.Model;
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

/// <summary>
/// Client of the policy requests of FileStore.
/// </summary>
public sealed class PolicyHttpClient
{
    /// <summary>
    /// Post the request XML to the server and hand the URL it answers to the callback.
    /// </summary>
    /// <param name="xml">string type. The request XML.</param>
    /// <param name="callback">Action of string type. Gets the response body, the URL of the file.</param>
    public static void Upload(string xml, Action<string> callback)
    {
        // XmlRequestBuilder gives null for a blank DeviceID or a failed build; nothing is sent.
        if (string.IsNullOrWhiteSpace(xml))
        {
            SharingPolicyHelper.LogInfo("Request skipped: no request XML.");
            return;
        }

        // The callback runs on its own thread, since Download blocks while it reads. Asynchronous
        // work it starts (the upload WebClient) reports back to the UI dispatcher, because the
        // upload completion changes the list bound to the view.
        SynchronizationContext context = new DispatcherSynchronizationContext(Application.Current.Dispatcher);
        NixSettings settings = MainWindow.DeviceSettings;

        Thread thread = new Thread(() =>
        {
            try
            {
                SynchronizationContext.SetSynchronizationContext(context);
                string url = (settings.UseHttps ? "https://" : "http://") + settings.ServerPath;
                string response = null;

                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "text/xml";
                    response = client.UploadString(url, xml);
                }

                callback(response);
            }
            catch (Exception e)
            {
                SharingPolicyHelper.LogError(e);
            }
        });

        thread.IsBackground = true;
        thread.Start();
    }
}
