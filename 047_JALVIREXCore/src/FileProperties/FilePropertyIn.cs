using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// A property value to write into a file.
    /// </summary>
    [Serializable]
    public sealed class FilePropertyIn
    {
        public FilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value)
        {
            PropId = propId;
            PropSetId = propSetId;
            PropertyDataType = propertyDataType;
            Value = value;
        }

        public string PropId { get; }
        public string PropSetId { get; }
        public DataTypeEnum PropertyDataType { get; }
        public object Value { get; }

        public static IList<IFilePropertyIn> ContractList(IEnumerable<FilePropertyIn> properties, ICoreAddInFactory addInFactory)
        {
            return (properties ?? Enumerable.Empty<FilePropertyIn>())
                .Select(p => addInFactory.CreateFilePropertyIn(p.PropId, p.PropSetId, p.PropertyDataType, p.Value))
                .ToList();
        }
    }
}
