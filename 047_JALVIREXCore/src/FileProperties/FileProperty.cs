using System;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// A file property (or property definition) as the core keeps it, copied from a provider's answer.
    /// </summary>
    [Serializable]
    public sealed class FileProperty
    {
        public FileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name, string displayName,
            ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, string globalKey, string providerId, bool isDefined, Exception exception)
        {
            PropId = propId;
            PropSetId = propSetId;
            PropertyDataType = propertyDataType;
            Value = value;
            Name = name;
            DisplayName = displayName;
            ReadWrite = readWrite;
            CanRemove = canRemove;
            CanCreateNew = canCreateNew;
            Classification = classification;
            GlobalKey = globalKey;
            ProviderId = providerId;
            IsDefined = isDefined;
            Exception = exception;
        }

        public string PropId { get; }
        public string PropSetId { get; }
        public DataTypeEnum PropertyDataType { get; }
        public object Value { get; set; }
        public string Name { get; }
        public string DisplayName { get; }
        public ReadWriteEnum ReadWrite { get; }
        public bool CanRemove { get; }
        public bool CanCreateNew { get; }
        public ClassificationEnum Classification { get; }
        public string GlobalKey { get; }
        public string ProviderId { get; }
        public bool IsDefined { get; }
        public Exception Exception { get; set; }

        /// <summary>
        /// Null stays null.
        /// </summary>
        public static FileProperty Convert(IFileProperty contractProperty)
        {
            if (contractProperty == null)
            {
                return null;
            }
            return new FileProperty(contractProperty.PropId, contractProperty.PropSetId, contractProperty.PropertyDataType, contractProperty.Value,
                contractProperty.Name, contractProperty.DisplayName, contractProperty.ReadWrite, contractProperty.CanRemove, contractProperty.CanCreateNew,
                contractProperty.Classification, contractProperty.GlobalKey, contractProperty.ProviderId, contractProperty.IsDefined, contractProperty.Exception);
        }
    }
}
