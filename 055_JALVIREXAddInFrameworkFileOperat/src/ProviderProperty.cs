using System;
using System.Diagnostics.CodeAnalysis;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// A provider properties are the input and output parameters of a public provider method.
    /// </summary>
    [Serializable]
    public struct ProviderProperty
    {
        /// <summary>
        /// Constructs the instance.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="id">The ID.</param>
        /// <param name="dataType">The data type.</param>
        /// <param name="description">The description.</param>
        /// <param name="isPublic">if set to <c>true</c> [is public].</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="resultPropertyName">Name of the result property.</param>
        /// <param name="resultDataType">The data type of the result property.</param>
        /// <param name="resultIsGlobal">Indicates if the result property is global.</param>
        public ProviderProperty(string name, Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal)
            :this()
        {
            // No argument is checked; null name or description are stored as given.
            this.Name = name;
            this.Id = id;
            this.DataType = dataType;
            this.Description = description;
            this.IsPublic = isPublic;
            this.ReadOnly = readOnly;
            this.DefaultValue = defaultValue;
            this.ResultPropertyName = resultPropertyName;
            this.ResultDataType = resultDataType;
            this.ResultIsGlobal = resultIsGlobal;
        }

        /// <summary>
        /// Gets the name of the provider property.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the globally unique ID of the property.
        /// </summary>
        public Guid Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the data type of the property.
        /// </summary>
        public PropertyDataType DataType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the description of the <see cref="Name"/>.
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets that the properties is public visible.
        /// </summary>
        public bool IsPublic
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the property can be edited in the host UI.
        /// </summary>
        public bool ReadOnly
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public string DefaultValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the "result property".
        /// </summary>
        public string ResultPropertyName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the data type of the result property.
        /// </summary>
        public PropertyDataType ResultDataType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the result property is defined as global
        /// </summary>
        public bool ResultIsGlobal
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <remarks>
        /// Equals compares the <see cref="Name"/> and the <see cref="Id"/> and see if it corresponds.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is ProviderProperty))
            {
                return false;
            }
            ProviderProperty prop = (ProviderProperty)obj;
            // Identity is Id plus Name; description, data types and flags are ignored, so two
            // properties differing only there count as equal.
            return this.Id.Equals(prop.Id) && this.Name.Equals(prop.Name);
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator ==(ProviderProperty item1, ProviderProperty item2)
        {
            // Both operators go through Equals, so they share its Id-and-Name rule.
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator !=(ProviderProperty item1, ProviderProperty item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash uses the same two fields as Equals, keeping equal properties in one bucket; a
            // null Name throws.
            return this.Id.GetHashCode() + this.Name.GetHashCode();
        }
    }
}
