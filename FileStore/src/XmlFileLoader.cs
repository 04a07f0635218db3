using LoggerdotNET;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

/// <summary>
/// Ensure the object(type) is a Reference Type. (class) 
/// </summary>
/// <typeparam name="T"></typeparam>
internal sealed class XmlFileLoader<T> where T:class
{
    /// <summary>
    /// The extraTypes argument lists extra types for XmlSerializer, such as derived classes; null uses T
    /// alone. A null isolatedFile reads fileName from disk. Read and parse errors are not caught
    /// here.
    /// </summary>
    internal static T ReadFromFile(Type[] extraTypes, string fileName, IsolatedStorageFile isolatedFile)
    {
        T obj = default(T);

        using (TextReader reader = GetStreamReader(isolatedFile, fileName))
        {
            obj = GetXmlSerializer(extraTypes).Deserialize(reader) as T;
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

    private static XmlSerializer GetXmlSerializer(Type[] extraTypes)
    {
        Type rootType = typeof(T);

        XmlSerializer serializer = null;
        if (extraTypes != null)
        {
            serializer = new XmlSerializer(rootType, extraTypes);
        }
        else
        {
            serializer = new XmlSerializer(rootType);
        }

        return serializer;
    }
}
