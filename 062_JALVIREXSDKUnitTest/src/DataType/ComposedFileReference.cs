using System;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Copies of this struct share the IDs array, and conversions pass the same array on.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ComposedFileReference")]
    public struct ComposedFileReference
    {
        /// <summary>
        /// The Combined Ref ID of the Group of Files.
        /// </summary>
        [XmlElement("CombinedRefID")]
        public string CombinedRefID;
        
        /// <summary>
        /// Represents the path for "Group Of Files".
        /// It can be a directory in case remote location, but must be a file path for the perforce based implementation of Provider.
        /// </summary>
        [XmlElement("Path")]
        public PathObject Path;
        
        /// <summary>
        /// List of RefIDs that are grouped together.
        /// </summary>
        [XmlElement("IDs")]
        public string[] IDs;

        /// <summary>
        /// Path is a struct and is copied; iDs is stored by reference.
        /// </summary>
        public ComposedFileReference(string combinedRefID, PathObject path, string[] iDs)
        {
            CombinedRefID = combinedRefID;
            Path = path;
            IDs = iDs;
        }
    }
}
