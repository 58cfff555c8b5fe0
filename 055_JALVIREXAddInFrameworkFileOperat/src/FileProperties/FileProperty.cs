using System;
using System.Linq;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// Struct that defines a file property
    /// </summary>
    [Serializable]
    public struct FileProperty
    {

        public FileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, Object value, string name, string displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, string globalKey, Object tag, string providerId, bool isDefined, Exception exception = null)
            : this()
        {
            // Nothing is validated; null ids are stored as given.
            this.PropId = propId;
            this.PropSetId = propSetId;
            this.Value = value;
            this.Name = name;
            this.DisplayName = displayName;
            this.PropertyDataType = propertyDataType;
            this.ReadWrite = readWrite;
            this.CanRemove = canRemove;
            this.CanCreateNew = canCreateNew;
            this.Classification = classification;
            this.GlobalKey = globalKey;
            this.Tag = tag;
            this.ProviderId = providerId;
            this.IsDefined = isDefined;
            this.Exception = exception;
        }

        /// <summary>
        /// Gets the property's ID, can be null if taken as reference
        /// </summary>
        public string PropId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the standard property set's ID. Can be null if <see cref="ClassificationEnum.Custom" />
        /// </summary>
        public string PropSetId
        {
            get;
            private set;
        }

        /// <summary>
        /// Get's the property's Value
        /// </summary>
        public Object Value
        {
            // Value and Exception have public setters and can change after construction; all other
            // fields are fixed.
            get;
            set;
        }

        /// <summary>
        /// Gets the property's name
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the property's display name
        /// </summary>
        public string DisplayName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the property's data type <see cref="DataTypeEnum"/>
        /// </summary>
        public DataTypeEnum PropertyDataType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the property's Read/Write access attribute <see cref="ReadWriteEnum"/>
        /// </summary>
        public ReadWriteEnum ReadWrite
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the property can be remove from the file
        /// </summary>
        public Boolean CanRemove
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the file can be create in the file
        /// </summary>
        public Boolean CanCreateNew
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the property's Classification <see cref="ClassificationEnum"/>
        /// </summary>
        public ClassificationEnum Classification
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the property's global key description. Can be null
        /// </summary>
        public string GlobalKey
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the property's tag. Can be null
        /// </summary>
        public Object Tag
        {
            get;
            private set;
        }

        /// <summary>
        /// Get's the property's Provider ID.
        /// </summary>
        public string ProviderId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the property is defined.
        /// </summary>
        public Boolean IsDefined
        {
            get;
            private set;
        }

        /// <summary>
        /// An exception if an error occured.
        /// </summary>
        public Exception Exception 
        {
            get;
            set;
        }


        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <remarks>
        /// Equals compares the <see cref="PropId"/>, <see cref="PropSetId"/>, <see cref="PropertyDataType"/> and <see cref="Value"/> and see if it corresponds.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is FileProperty))
                    return false;

            FileProperty compare = (FileProperty)obj;
            // Value is compared with Object.Equals, so separately boxed equal values match.
            return this.PropId == compare.PropId && this.PropSetId == compare.PropSetId && this.PropertyDataType == compare.PropertyDataType && Object.Equals(this.Value, compare.Value);
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator == (FileProperty item1, FileProperty item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator != (FileProperty item1, FileProperty item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash ignores Value; a null PropId or PropSetId hashes as zero.
            return (this.PropId == null ? 0 : this.PropId.GetHashCode()) + (this.PropSetId == null ? 0 : this.PropSetId.GetHashCode()) + this.PropertyDataType.GetHashCode();
        }

    }
}
