using System.IO;
using System.Xml;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Utils
{
    /// <summary>Reads values that the host sends as data-contract XML (such as the path prefix overrides).</summary>
    internal static class DataContractSerializer
    {
        internal static T DeserializeFromXmlString<T>(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)new System.Runtime.Serialization.DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
