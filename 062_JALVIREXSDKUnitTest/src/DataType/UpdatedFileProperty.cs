/*
 * Records the result of updating one file property as XML-mapped public fields: a status, a
 * description, an exception string and the FileProperty involved.
 */
using System;
using System.Xml.Serialization;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.Service.Contracts;

namespace JALVIREX.SDK.UnitTest.DataType
{
    [Serializable]
    [XmlType(TypeName = "UpdatedFileProperty")]
    public struct UpdatedFileProperty
    {
        [XmlElement("Status")]
        public OperationStatus Status;

        [XmlElement("Description")]
        public string Description;

        [XmlElement("Exception")]
        public string Exception;

        [XmlElement("FileProp")]
        public FileProperty FileProp;

        public UpdatedFileProperty(OperationStatus status, string description, string exception, FileProperty fileProp)
        {
            Status = status;
            Description = description;
            Exception = exception;
            FileProp = fileProp;
        }

        /// <summary>
        /// Takes the status as an int and casts it without a range check, so a number with no named
        /// OperationStatus member is stored as is.
        /// </summary>
        public UpdatedFileProperty(int status, string description, string exception, FileProperty fileProp)
        {
            Status = (OperationStatus) status;
            Description = description;
            Exception = exception;
            FileProp = fileProp;
        }
    }
}
