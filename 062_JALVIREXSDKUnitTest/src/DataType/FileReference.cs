using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.UnitTest.Utils;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Value type; OperationProviderId and Metadata are reference fields, so copies of this struct
    /// share them.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "FileReference")]
    public struct FileReference
    {
        /// <summary>
        /// The ID uniquely identifying a file relative to its provider.
        /// The RefID will be unique within a given ProviderId only.
        /// </summary>
        [XmlElement("RefID")]
        public string RefID;        
        
        /// <summary>
        /// Relative path of the referenced file from the refs file
        /// </summary>
        [XmlElement("Path")]
        public PathObject Path;

        /// <summary>
        /// The path the file was stored into locally
        /// </summary>
        [XmlElement("StoredPath")]
        public PathObject? StoredPath;
        
        /// <summary>
        /// Identifies the provider that had defined the property
        /// </summary>
        [XmlElement("OperationProviderId")]
        public byte[] OperationProviderId;
        
        /// <summary>
        /// Specifies that the file references can be modified and refreshed
        /// </summary>
        [XmlElement("UpdateSupportedType")]
        public UpdateSupport? UpdateSupportedType;
        
        /// <summary>
        /// List of arbitrary key value pairs passed from ref processors to ref file when writing ref files
        /// </summary>
        [XmlElement("Metadata")]
        public List<SerializableKeyValuePair<string, string>> Metadata;

        /// <summary>
        /// Fields are assigned in a different order from the parameters; the order has no effect
        /// because the assignments are independent.
        /// </summary>
        public FileReference(string refId, PathObject path, PathObject? storedPath, byte[] operationProviderId,
            UpdateSupport? updateSupportType, List<SerializableKeyValuePair<string, string>> metadata)
        {
            RefID = refId;
            Path = path;
            OperationProviderId = operationProviderId;
            StoredPath = storedPath;
            UpdateSupportedType = updateSupportType;
            Metadata = metadata;
        }
    }
}
