using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Melvitia.Server.Core.Service
{
    /// <summary>
    /// Writes and reads values as data-contract XML strings (clipboard private data, path prefix
    /// overrides sent to data sources).
    /// </summary>
    internal static class DataContractSerializer
    {
        internal static string SerializeAsXmlString(object value)
        {
            return SerializeAsXmlString(value, value.GetType());
        }

        internal static string SerializeAsXmlString(object value, Type type)
        {
            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new System.Runtime.Serialization.DataContractSerializer(type).WriteObject(writer, value);
            }
            return builder.ToString();
        }

        internal static T DeserializeFromXmlString<T>(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)new System.Runtime.Serialization.DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
