using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Currency
{
    /// <summary>One property value of a drive item, as the drive reports it to its viewers.</summary>
    public sealed class PropertyValue
    {
        public PropertyValue(FileSystemId fileId, Guid dataSourceId, RelativePath relativePath, string propertyDefinitionId, object? value, object? displayValue = null)
        {
            FileId = fileId;
            DataSourceId = dataSourceId;
            RelativePath = relativePath;
            PropertyDefinitionId = propertyDefinitionId;
            Value = value;
            DisplayValue = displayValue;
        }

        public FileSystemId FileId { get; }

        public Guid DataSourceId { get; }

        public RelativePath RelativePath { get; }

        public string PropertyDefinitionId { get; }

        public object? Value { get; }

        /// <summary>The text shown instead of the value, or null to show the value itself.</summary>
        public object? DisplayValue { get; }
    }
}
