using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Represents the processed result after applying the requested operation of particular Reference Provider on the passed
    /// array of reference files.
    /// </summary>
    [Serializable]
    public sealed class UpdatedComposedRefResultObject : ISerializable
    {
        /// <summary>
        /// Returns the presently configured directory path.
        /// </summary>
        [XmlElement("Directory")]
        public string Directory
        {
            // Reads and writes pass straight through to the portable object.
            get => InternalImpl.Directory;
            set => InternalImpl.Directory = value;
        }
        
        /// <summary>
        /// Processed result after applying the requested operation on the passed array of reference files.
        /// </summary>
        [XmlElement("UpdatedComposedReferences")]
        public ComposedFileReference[] UpdatedComposedFileReferences
        {
            // Converted by value, so changing a returned element does not affect stored data;
            // assign the array back instead.
            get => InternalImpl.UpdatedComposedFileReferences != null
                ? Array.ConvertAll(InternalImpl.UpdatedComposedFileReferences,
                    TypeConversionFactory.FromNetStandard)
                : null;
            set => InternalImpl.UpdatedComposedFileReferences = value == null
                ? null
                : Array.ConvertAll(value, TypeConversionFactory.ToNetStandard);
        }

        /// <summary>
        /// Set by UpdatedRefResultObjectList when it wraps portable elements, so a wrapper shares
        /// that element instead of copying it.
        /// </summary>
        internal NetStandard.DataType.UpdatedComposedRefResultObject InternalImpl { get; set; } =
            new NetStandard.DataType.UpdatedComposedRefResultObject();

        /// <summary>
        /// Required by XmlSerializer.
        /// </summary>
        public UpdatedComposedRefResultObject()
        {
        }
        
        /// <summary>
        /// Serialized data comes entirely from the portable object.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            InternalImpl.GetObjectData(info, context);
        }
    }
}
