using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Helpers of the file property service: value types per data type, logging of definition
    /// failures, and the thumbnail bytes among read properties.
    /// </summary>
    public sealed class FilePropertyUtility : IFilePropertyUtility
    {
        private readonly ILogging _logging;

        public FilePropertyUtility(ILogging logging)
        {
            _logging = logging ?? throw new ArgumentNullException(nameof(logging));
        }

        /// <summary>
        /// Numeric values are Single, images are byte arrays; anything else is object.
        /// </summary>
        public Type ConvertPropertyDataTypeToSystemType(DataTypeEnum dataType)
        {
            switch (dataType)
            {
                case DataTypeEnum.String:
                    return typeof(string);
                case DataTypeEnum.Numeric:
                    return typeof(float);
                case DataTypeEnum.DateTime:
                    return typeof(DateTime);
                case DataTypeEnum.Bool:
                    return typeof(bool);
                case DataTypeEnum.Image:
                    return typeof(byte[]);
                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// A definition exception marks an optional property and is dropped; any other failure is
        /// logged with the property's ids and data type.
        /// </summary>
        public void HandleFilePropertyDefinitionResultException(Exception ex, IFileProperty fileProp)
        {
            if (ex == null || ex is IFilePropertyDefinitionException)
            {
                return;
            }
            _logging.LogError(string.Format("{0}\nProperty ID: {1}, Property Set ID: {2}, Data Type: {3}", ex, fileProp.PropId, fileProp.PropSetId, fileProp.PropertyDataType));
        }

        /// <summary>
        /// The thumbnail is property "17" of the summary information set, typed as an image.
        /// </summary>
        public byte[] GetFileThumbnailBytes(IEnumerable<IFileProperty> fileProps)
        {
            var thumbnail = fileProps.FirstOrDefault(x => x.PropId == "17"
                && x.PropSetId == "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}"
                && x.PropertyDataType == DataTypeEnum.Image);
            return thumbnail?.Value as byte[];
        }
    }
}
