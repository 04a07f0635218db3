using System.Xml.Linq;
using Utility.Payload;

/// <summary>
/// Wraps a payload in the XML of a job.
/// </summary>
public sealed class JobPayloadBuilder
{
    public static string Build(string payload)
    {
        return PayloadHelper.Xml("Job", new XElement("Payload", payload));
    }
}
