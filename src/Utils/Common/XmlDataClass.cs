/*
 * Gives derived classes XML through XmlSerializer: ToXml writes the runtime type to a string, and
 * FromXmlFile reads any type from a file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// A class exchanged as XML (XmlSerializer): <see cref="ToXml"/> and the static readers.
    /// </summary>
    [Serializable]
    public abstract class XmlDataClass
    {
        public string ToXml()
        {
            var serializer = new XmlSerializer(GetType());
            // No byte-order mark is written, so the decoded string starts with the XML
            // declaration.
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = false };
            using (var stream = new MemoryStream())
            using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
            {
                serializer.Serialize(xmlWriter, this);
                // The writer buffers its output, so it must flush before the stream's bytes are
                // read.
                xmlWriter.Flush();
                return settings.Encoding.GetString(stream.ToArray());
            }
        }

        public static T FromXmlFile<T>(string path)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
