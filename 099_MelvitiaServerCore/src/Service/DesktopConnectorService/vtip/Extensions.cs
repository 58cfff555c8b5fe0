/*
 * Converts between the service's API types and core or file-system types. It builds core execution
 * contexts from API contexts and turns file-system objects, or local file and folder info, into
 * API items tied to a drive. It also maps property values, property definitions and data types.
 * Both full and relative item paths are anchored on the drive's workspace location.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Autodesk.Common.IO;
    using Autodesk.Extensions;

    using Melvitia.Common.Utilities;
    using Melvitia.Common.Utilities.Process;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.FileSystem.Common.Contracts.Currency;
    using Melvitia.Server.Core.Interfaces;
    using Melvitia.Server.Core.Providers;
    using Melvitia.VirtualFileSystem.Contracts;
    using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;

    using CommonContracts = Common.Contracts;

    internal static class Extensions
    {
        /// <summary>
        /// A null context yields a default context with a zero window handle, a fresh Guid and
        /// empty external application info, built without the process manager or the additional
        /// instructions.
        /// </summary>
        internal static CoreExecutionContext ToCoreExecutionContext(this ExecutionContext context, IProcessManager processManager, IDictionary<string, string> additionalInstructions = null)
        {
            if (context == null)
            {
                return new CoreExecutionContext(IntPtr.Zero, Guid.NewGuid(), new CoreExecutionContext.ExternalApplicationInfo(), null);
            }

            ProcessData processData = null;
            // When the process manager is null, or has no entry for the external application id,
            // processData stays null and is passed on as null.
            processManager?.TryGet(context.ExternalApplicationId, out processData);
            var externalApplicationInfo = CoreExecutionContext.CreateExternalApplicationInfo(processData, context.ExternalEntryAbbreviation, context.ExternalEntryVersionAbbreviation, context.ExternalEntryOperationIndex);
            return new CoreExecutionContext(context.ParentWindowHandle, context.Logger, context.ExecutionId, context.TaskId, externalApplicationInfo, additionalInstructions);
        }
        
        internal static Item ToVtipItem(this IFileSystemObjectInformation objectInfo, IMountedDrive drive)
        {
            // The full path is the drive's workspace location joined with the object's relative
            // path.
            var fullPath = Path.Combine(drive.GetWorkspaceLocation(), objectInfo.RelativePath);
            // Every object type other than Folder counts as a file and sets the file-dependent
            // flags below.
            var isFile = objectInfo.ObjectType != IFileSystemObjectInformation.Type.Folder;

            // Both timestamps are converted to the machine's local time.
            return new Item(
                drive.Settings.Id,
                objectInfo.RelativePath,
                fullPath,
                objectInfo.Name,
                objectInfo.IsFolder,
                objectInfo.ModifiedAt.LocalDateTime,
                objectInfo.CreatedAt.LocalDateTime,
                true,
                isFile,
                isFile,
                isFile,
                isFile,
                true,
                true,
                true,
                null,
                null);
        }

        /// <summary>
        /// Local file info becomes a non-container item, and its relative path is worked out from
        /// the workspace location.
        /// </summary>
        internal static Item ToVtipItem(this FileInfo fileInfo, IMountedDrive drive)
        {
            return CreateVtipItem(fileInfo.FullName, fileInfo.Name, false, fileInfo.LastWriteTime, fileInfo.CreationTime, drive);
        }

        internal static Item ToVtipItem(this DirectoryInfo directoryInfo, IMountedDrive drive)
        {
            return CreateVtipItem(directoryInfo.FullName, directoryInfo.Name, true, directoryInfo.LastWriteTime, directoryInfo.CreationTime, drive);
        }

        /// <summary>
        /// Derives the relative path from the drive's workspace location and the full name. Unlike
        /// the file-system object overload, the boolean arguments after the dates do not depend on
        /// whether the item is a container.
        /// </summary>
        private static Item CreateVtipItem(string fullName, string name, bool isContainer, DateTime lastModifiedDate, DateTime createDate, IMountedDrive drive)
        {
            var relativePath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(drive.GetWorkspaceLocation(), fullName);

            return new Item(
                drive.Settings.Id,
                relativePath,
                fullName,
                name,
                isContainer,
                lastModifiedDate,
                createDate,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                false,
                null,
                null);
        }

        internal static PropertyValue ToVtipValue(this Melvitia.FileSystem.Common.Contracts.Currency.PropertyValue propertyValue)
        {
            return new PropertyValue(
                dataSourceId: propertyValue.DataSourceId,
                relativePath: propertyValue.RelativePath,
                propertyDefinitionId: propertyValue.PropertyDefinitionId,
                value: propertyValue.Value,
                displayValueOverride: propertyValue.DisplayValue);
        }

        /// <summary>
        /// A null format string becomes an empty string. Both data types go through ToCoreDataType,
        /// so an unmapped type throws here too.
        /// </summary>
        internal static PropertyDefinition ToCorePropertyDefinition(this Melvitia.Common.Contracts.Currency.PropertyDefinition prop)
        {
            return new PropertyDefinition(
                id: prop.Id,
                displayName: prop.DisplayName,
                formatString: prop.FormatString ?? "",
                valueDataType: prop.ValueDataType.ToCoreDataType(),
                displayDataType: prop.DisplayDataType.ToCoreDataType(),
                isVisible: prop.IsVisible);
        }

        /// <summary>
        /// Maps each common data type to the core type of the same name, except BinaryBlob; any
        /// other value throws ArgumentOutOfRangeException.
        /// </summary>
        internal static DataType ToCoreDataType(this Melvitia.Common.Contracts.Currency.PropertyDataType type)
        {
            switch (type)
            {
                case Melvitia.Common.Contracts.Currency.PropertyDataType.String:
                    return DataType.String;
                case Melvitia.Common.Contracts.Currency.PropertyDataType.DateTime:
                    return DataType.DateTime;
                case Melvitia.Common.Contracts.Currency.PropertyDataType.Long:
                    return DataType.Long;
                case Melvitia.Common.Contracts.Currency.PropertyDataType.Decimal:
                    return DataType.Decimal;
                case Melvitia.Common.Contracts.Currency.PropertyDataType.Boolean:
                    return DataType.Boolean;
                case Melvitia.Common.Contracts.Currency.PropertyDataType.BinaryBlob:
                    // The binary blob only exists in CommonContracts while the DataType in the Issues REST DataSource is Image.
                    // We convert the "Binary Blob" data type from CommonContracts to "Image" so that it can be properly handled by the DataSource.
                    return DataType.Image;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
