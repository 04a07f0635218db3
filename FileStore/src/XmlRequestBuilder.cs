using App.Progress;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Builder of the XML request bodies of the device.
/// </summary>
public sealed class XmlRequestBuilder
{
    /// <summary>
    /// Build the registration request XML.
    /// </summary>
    /// <param name="s3BaseUrl">string type. The S3 base URL of the item.</param>
    /// <returns>string type. Success: The XML string, Failure: null.</returns>
    public static string BuildRegistrationXml(string s3BaseUrl)
    {
        string deviceId = MainWindow.DeviceSettings.DeviceID;

        // A blank DeviceID builds nothing and returns null. CustomerID is not checked.
        if (string.IsNullOrWhiteSpace(deviceId))
        {
            return null;
        }

        // All three requests share the same fixed element pair and the same last element name.
        // Only that last element's value differs between registration, status and update.
        return BuildRequestXml(deviceId, new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352439), s3BaseUrl),
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352455), StringDecryptor.GetString(-1938352473)),
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352496), StringDecryptor.GetString(-1938352509))
        });
    }

    /// <summary>
    /// Build the status request XML.
    /// </summary>
    /// <param name="value">string type. The value of the request.</param>
    /// <returns>string type. Success: The XML string, Failure: null.</returns>
    public static string BuildStatusXml(string value)
    {
        string deviceId = MainWindow.DeviceSettings.DeviceID;

        if (string.IsNullOrWhiteSpace(deviceId))
        {
            return null;
        }

        return BuildRequestXml(deviceId, new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352519), value),
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352455), StringDecryptor.GetString(-1938352473)),
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352496), StringDecryptor.GetString(-1938352534))
        });
    }

    /// <summary>
    /// Build the update request XML.
    /// </summary>
    /// <param name="s3BaseUrl">string type. The S3 base URL of the item.</param>
    /// <param name="fileSize">string type. The file size of the item.</param>
    /// <returns>string type. Success: The XML string, Failure: null.</returns>
    public static string BuildUpdateXml(string s3BaseUrl, string fileSize)
    {
        string deviceId = MainWindow.DeviceSettings.DeviceID;

        if (string.IsNullOrWhiteSpace(deviceId))
        {
            return null;
        }

        // The fields are written in this order, after the customer and device elements.
        return BuildRequestXml(deviceId, new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352439), s3BaseUrl),
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352546), fileSize),
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352455), StringDecryptor.GetString(-1938352473)),
            new KeyValuePair<string, string>(StringDecryptor.GetString(-1938352496), StringDecryptor.GetString(-1938352561))
        });
    }

    /// <summary>
    /// Write the request XML with the customer, the device and the given elements.
    /// </summary>
    /// <param name="deviceId">string type. The device ID.</param>
    /// <param name="fields">Array of KeyValuePair type. The element names and values.</param>
    /// <returns>string type. Success: The XML string, Failure: null.</returns>
    private static string BuildRequestXml(string deviceId, KeyValuePair<string, string>[] fields)
    {
        // Writes the root element, then customer, device and the given fields in array order, each
        // as a text element. WriteString escapes markup characters in values, and any exception
        // gives null.
        string xml = null;

        try
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = new UTF8Encoding(false);

            MemoryStream stream = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(stream, settings);

            writer.WriteStartDocument();
            writer.WriteStartElement(StringDecryptor.GetString(-1938352389));

            WriteElement(writer, StringDecryptor.GetString(-1938352407), MainWindow.DeviceSettings.CustomerID);
            WriteElement(writer, StringDecryptor.GetString(-1938352424), deviceId);

            foreach (KeyValuePair<string, string> field in fields)
            {
                WriteElement(writer, field.Key, field.Value);
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flush must run before ToArray, or buffered output would be missing from the bytes.
            writer.Flush();

            byte[] bytes = stream.ToArray();
            xml = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            stream.Close();
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }

        return xml;
    }

    /// <summary>
    /// Write an element with a text value.
    /// </summary>
    /// <param name="writer">XmlWriter type. The target writer.</param>
    /// <param name="name">string type. The element name.</param>
    /// <param name="value">string type. The element value.</param>
    private static void WriteElement(XmlWriter writer, string name, string value)
    {
        writer.WriteStartElement(name);
        writer.WriteString(value);
        writer.WriteEndElement();
    }
}
