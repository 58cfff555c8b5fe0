using System;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Wrapper class encapsulating incoming reference file details.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "FileReferenceIn")]
    public struct FileReferenceIn
    {
        /// <summary>
        /// A valid reference identifier
        /// </summary>
        [XmlElement("RefID")]
        public string RefID;
        
        /// <summary>
        /// Relative path of the referenced file. If file provider, it is the path to the file.
        /// </summary>
        [XmlElement("Path")]
        public string Path;
        
        /// <summary>
        /// Specifies whether or not relative paths should be converted to absolute path during load. 
        /// </summary>
        [XmlElement("ConvertToAbsolutePath")]
        public bool? ConvertToAbsolutePath;

        /// <summary>
        /// A null convertToAbsolutePath leaves the choice unset, and it is still written to XML as
        /// an element.
        /// </summary>
        public FileReferenceIn(string refId, string path, bool? convertToAbsolutePath = null)
        {
            RefID = refId;
            Path = path;
            ConvertToAbsolutePath = convertToAbsolutePath;
        }
    }
}
