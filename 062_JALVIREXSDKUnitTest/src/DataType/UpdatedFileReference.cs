using System;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Represents the processed result for the requested reference file.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "UpdatedFileReference")]
    public struct UpdatedFileReference
    {
        /// <summary>
        /// Gets the operation execution status.
        /// </summary>
        [XmlElement("Status")]
        public JALVIREX.Service.Contracts.OperationStatus Status;

        /// <summary>
        /// Gets the description of the processed result (if any)
        /// </summary>
        [XmlElement("Description")]
        public string Description;

        /// <summary>
        /// Gets the Exception Message (if any)
        /// </summary>
        [XmlElement("Exception")]
        public string Exception;

        /// <summary>
        /// Gets the processed reference file.
        /// </summary>
        [XmlElement("FileReferences")]
        public FileReference FileReferences;

        /// <summary>
        /// Status is taken as the enum itself.
        /// </summary>
        public UpdatedFileReference(JALVIREX.Service.Contracts.OperationStatus status, string description, string exception, FileReference fileReferences)
        {
            Status = status;
            Description = description;
            Exception = exception;
            FileReferences = fileReferences;
        }
        
        /// <summary>
        /// The int is cast unchecked, so a value with no named OperationStatus member is stored as
        /// is.
        /// </summary>
        public UpdatedFileReference(int status, string description, string exception, FileReference fileReferences)
        {
            Status = (Service.Contracts.OperationStatus) status;
            Description = description;
            Exception = exception;
            FileReferences = fileReferences;
        }
    }
}
