/*
 * Maps file property data types to CLR types, logs file property definition failures and extracts
 * thumbnail bytes from a property list. The static methods work on the FileProperties types. The
 * instance methods implement the interface for contract types: each converts its argument with a
 * conversion extension and then delegates to the static overload of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log;
using JALVIREX.Providers.Contracts;
using JALVIREX.SDK.Common;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    public class FilePropertyUtilily : IFilePropertyUtility
    {
        public static System.Type ConvertPropertyDataTypeToSystemType(FileProperties.DataTypeEnum dataType)
        {
            Type dataTypeAsType;

            // Numeric maps to Single, so numeric properties are typed as single precision; any
            // enum value not listed falls through to object.
            switch (dataType)
            {
                case FileProperties.DataTypeEnum.String:
                    dataTypeAsType = typeof(string);
                    break;
                case FileProperties.DataTypeEnum.Numeric:
                    dataTypeAsType = typeof(Single);
                    break;
                case FileProperties.DataTypeEnum.DateTime:
                    dataTypeAsType = typeof(DateTime);
                    break;
                case FileProperties.DataTypeEnum.Bool:
                    dataTypeAsType = typeof(bool);
                    break;
                case FileProperties.DataTypeEnum.Image:
                    // Thumbnail image
                    dataTypeAsType = typeof(byte[]);
                    break;
                default:
                    dataTypeAsType = typeof(object);
                    break;
            }

            return dataTypeAsType;
        }

        /// <summary>
        /// A null exception returns at once without reading fileProp; otherwise fileProp must be
        /// non-null because its fields build the log message.
        /// </summary>
        public static void HandleFilePropertyDefinitionResultException(Exception ex, FileProperties.FileProperty fileProp)
        {
            if (ex == null)
            {
                return;
            }

            string sLogMessage = string.Format("{0}\nProperty ID: {1}, Property Set ID: {2}, Data Type: {3}", ex.ToString(), fileProp.PropId, fileProp.PropSetId, fileProp.PropertyDataType);

            // A FilePropertyDefinitionException is dropped without logging; any other exception is
            // logged with its property ID, property set ID and data type.
            if (ex is FilePropertyDefinitionException)
            {
                // Ignore this file property, it's optional
            }
            else
            {
                Logging.LogError(sLogMessage);
            }
        }

        /// <summary>
        /// Matches on a fixed property ID, a fixed property set ID and the Image data type;
        /// fileProps must not be null, since Where throws on a null source.
        /// </summary>
        public static byte[] GetFileThumbnailBytes(FileProperties.FileProperty[] fileProps)
        {
            IEnumerable<FileProperties.FileProperty> property =
              fileProps.Where(x => x.PropId == "17"
              && x.PropSetId == "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}"
              && x.PropertyDataType == FileProperties.DataTypeEnum.Image);

            // With several matches only the first is used; a Value that is not a byte array yields
            // null through the as cast.
            if (property == null || !property.Any())
            {
                return null;
            }

            // the property value carries the thumbnail bytes
            return property.First().Value as byte[];
        }

        /// <summary>
        /// Converts the contract enum to the FileProperties enum so the type mapping lives only in
        /// the static switch.
        /// </summary>
        public System.Type ConvertPropertyDataTypeToSystemType(JALVIREX.AddIns.Contracts.DataTypeEnum dataType)
        {
            return ConvertPropertyDataTypeToSystemType(dataType.ConvertDataTypeEnumToMaf());
        }

        public void HandleFilePropertyDefinitionResultException(Exception ex, JALVIREX.AddIns.Contracts.IFileProperty fileProp)
        {
            HandleFilePropertyDefinitionResultException(ex, fileProp.ConvertFilePropertyToMaf());
        }

        /// <summary>
        /// Converts the whole collection before the thumbnail search runs.
        /// </summary>
        public byte[] GetFileThumbnailBytes(IEnumerable<JALVIREX.AddIns.Contracts.IFileProperty> fileProps)
        {
            return GetFileThumbnailBytes(fileProps.ConvertFilePropertyCollectionToMaf());
        }
    }

}
