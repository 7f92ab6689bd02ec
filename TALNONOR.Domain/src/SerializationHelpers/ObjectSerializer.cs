/*
 * Saves and loads an object graph as SOAP-encoded XML in a file. Both methods build the serializer
 * from a SoapReflectionImporter mapping of the type, and the saved data sits inside a root element
 * that Load steps past, so a file must be read back with the type it was saved as.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TALNONOR.Domain.SerializationHelpers
{
    public class ObjectSerializer
    {
        public static void Save(object theObject, string fileName)
        {
            XmlTypeMapping mapping = new SoapReflectionImporter().ImportTypeMapping(theObject.GetType());
            XmlSerializer serializer = new XmlSerializer(mapping);
            using (MemoryStream stream = new MemoryStream())
            {
                // Write the xml out.
                using (XmlWriter writer = XmlWriter.Create(stream))
                {
                    // SOAP encoding writes referenced objects as sibling elements, so they need
                    // one enclosing element; disposing the writer closes it.
                    writer.WriteStartElement("root");
                    serializer.Serialize(writer, theObject);
                }
                // Seek back to beginning of stream
                stream.Seek(0, SeekOrigin.Begin);
                // A writer created without settings leaves the MemoryStream open when disposed, so
                // it can be rewound and copied to the file in 4096-byte chunks.
                byte[] buffer = new byte[4096];
                // Write the file.  
                using (Stream writeFile = File.Create(fileName))
                {
                    int count = 0;
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                        writeFile.Write(buffer, 0, count);
                }
            }
        }

        public static object Load(Type type, string fileName)
        {
            XmlTypeMapping mapping = new SoapReflectionImporter().ImportTypeMapping(type);
            XmlSerializer serializer = new XmlSerializer(mapping);
            using (XmlReader reader = XmlReader.Create(fileName))
            {
                // Skip the root element.
                reader.ReadStartElement();
                return serializer.Deserialize(reader);
            }
        }
    }
}
