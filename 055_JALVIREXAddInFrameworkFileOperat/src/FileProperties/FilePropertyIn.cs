using System;
using System.Linq;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// Struct to get the properties from a file
    /// </summary>
    [Serializable]
    public struct FilePropertyIn {

        /// <summary>
        /// Constructor
        /// </summary>
        public FilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, Object value)
            : this()
        {
            // Value is stored as an object of any type; PropertyDataType describes it and is not
            // checked against it.
            this.PropId = propId;
            this.PropSetId = propSetId;
            this.PropertyDataType = propertyDataType;
            this.Value = value;
        }

        /// <summary>
        /// Gets the custom Proeprty ID, can be null if taken as reference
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
        /// Gets the property's data type <see cref="DataTypeEnum"/>
        /// </summary>
        public DataTypeEnum PropertyDataType
        {
            get;
            private set;
        }

        /// <summary>
        /// Get's the property's Value
        /// </summary>
        public Object Value
        {
            get;
            private set;
        }


        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <remarks>
        /// Equals compares the <see cref="PropId"/> and see if it corresponds.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is FilePropertyIn))
                    return false;

            FilePropertyIn compare = (FilePropertyIn)obj;
            // Only PropId decides equality, so the same id in different property sets compares
            // equal; two null PropIds compare equal.
            return string.Equals(this.PropId, compare.PropId);
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator ==(FilePropertyIn item1, FilePropertyIn item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator !=(FilePropertyIn item1, FilePropertyIn item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash uses only PropId, as Equals does; a null PropId hashes to zero.
            return this.PropId == null ? 0 : this.PropId.GetHashCode();
        }

    }
}
