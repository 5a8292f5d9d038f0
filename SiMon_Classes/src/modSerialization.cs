/*
 * Turns objects into XML strings and back with XmlSerializer, logging failures through
 * modLogWrapperClasses.LogError instead of throwing. Serialize writes into a StringWriter, so the
 * XML declaration names UTF-16. Deserialize passes the string through GenerateStreamFromString,
 * which encodes it as UTF-16 with a byte order mark, so the reader sees a matching encoding.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SiMon_Classes;

public static class modSerialization
{
    public static string Serialize<T>(T value)
    {
        var functionReturnValue = "";
        // A null value gives an empty string, and so does a failed serialisation, so callers
        // cannot tell the two apart.
        if (value is null) return string.Empty;
        try
        {
            var _xmlserializer = new XmlSerializer(typeof(T));
            var stringWriter = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(stringWriter))
            {
                _xmlserializer.Serialize(writer, value);
                _xmlserializer = null;
                return stringWriter.ToString();
            }
        }
        catch (Exception ex)
        {
            modLogWrapperClasses.LogError(ex);
        }

        return functionReturnValue;
    }

    public static T Deserialize<T>(string value)
    {
        // On any failure the caller gets default(T), e.g. null for a class type.
        var functionReturnValue = default(T);
        try
        {
            var _xmlserializer = new XmlSerializer(typeof(T));
            using (XmlReader reader = XmlReader.Create(GenerateStreamFromString(value)))
            {
                functionReturnValue = (T)_xmlserializer.Deserialize(reader);
            }

            _xmlserializer = null;
        }
        catch (Exception ex)
        {
            modLogWrapperClasses.LogError(ex);
        }

        return functionReturnValue;
    }

    public static Stream GenerateStreamFromString(string s)
    {
        try
        {
            var stream = new MemoryStream();
            // The writer is flushed but not disposed, because disposing it would also close the
            // MemoryStream being returned. The position is rewound so that reading starts at the
            // byte order mark.
            var writer = new StreamWriter(stream, Encoding.Unicode);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            writer = null;
            return stream;
        }
        catch (Exception ex)
        {
            modLogWrapperClasses.LogError(ex);
        }

        // Reached only after an exception has been logged; Deserialize then fails on the null
        // stream and returns default(T).
        return null;
    }
}
