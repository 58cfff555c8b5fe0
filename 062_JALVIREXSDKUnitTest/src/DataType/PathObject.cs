using System;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Specifies the directory/folder path of reference file.
    /// </summary>
    [Serializable]
    public struct PathObject
    {
        /// <summary>
        /// Specifies the directory/folder path of reference file.
        /// </summary>
        [XmlElement("Name")]
        public string Name;
        
        /// <summary>
        /// Specifies whether or not relative paths should be converted to absolute path during load.
        /// </summary>
        [XmlElement("ConvertToAbsolute")]
        public bool? ConvertToAbsolute;

        /// <summary>
        /// A null convertToAbsolute leaves the choice unset, which differs from an explicit false.
        /// </summary>
        public PathObject(string path, bool? convertToAbsolute = null)
        {
            Name = path;
            ConvertToAbsolute = convertToAbsolute;
        }
    }
}
