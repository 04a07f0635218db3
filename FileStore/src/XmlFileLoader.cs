using LoggerdotNET;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

/// <summary>
/// Ensure the object(type) is a Reference Type. (class) 
/// </summary>
/// <typeparam name="T0"></typeparam>
internal sealed class XmlFileLoader<T0> where T0:class
{
    /// <summary>
    /// The type argument lists extra types for XmlSerializer, such as derived classes; null uses T0
    /// alone. A null isolatedFile reads fileName from disk. Read and parse errors are not caught
    /// here.
    /// </summary>
    internal static T0 ReadFromFile(Type[] type, string fileName, IsolatedStorageFile isolatedFile)
    {
        T0 obj = default(T0);

        using (TextReader reader = GetStreamReader(isolatedFile, fileName))
        {
            obj = GetXmlSerializer(type).Deserialize(reader) as T0;
        }

        return obj;
    }
    
    /// <summary>
    /// Both branches need the file to exist; a missing file throws.
    /// </summary>
    private static TextReader GetStreamReader(IsolatedStorageFile isolatedFile, string fileName)
    {
        TextReader reader = null;

        if (isolatedFile == null)
        {
            reader = new StreamReader(fileName);
        }
        else
        {
            reader = new StreamReader(new IsolatedStorageFileStream(fileName, FileMode.Open, isolatedFile));
        }

        return reader;
    }

    private static XmlSerializer GetXmlSerializer(Type[] type)
    {
        Type obj = typeof(T0);

        XmlSerializer serializer = null;
        if (type != null)
        {
            serializer = new XmlSerializer(obj, type);
        }
        else
        {
            serializer = new XmlSerializer(obj);
        }

        return serializer;
    }
}
