using System.Xml.Linq;

/// <summary>
/// Wraps a payload in the XML of a job.
/// </summary>
public sealed class JobPayloadBuilder
{
    public static string Build(string payload)
    {
        return new XDeclaration("1.0", "utf-8", null) + new XElement("Job", new XElement("Payload", payload)).ToString(SaveOptions.DisableFormatting);
    }
}
