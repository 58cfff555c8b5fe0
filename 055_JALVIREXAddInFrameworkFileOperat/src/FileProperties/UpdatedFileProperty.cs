using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties
{
    /// <summary>
    /// An updated file property with all results as sent by the provider.
    /// </summary>
    [Serializable]
    public struct UpdatedFileProperty {

        /// <summary>
        /// constructor
        /// </summary>
        public UpdatedFileProperty(FileProperty property, FileState status, string description, Exception exception)
            :this()
        {
            // Setters are internal, so outside this assembly a result is fixed once built.
            this.Property = property;
            this.Status = status;
            this.Description = description;
            this.Exception = exception;
        }

        /// <summary>
        /// The file property that is updated
        /// </summary>
        public FileProperty Property { get; internal set; }

        /// <summary>
        /// The state of the updated property
        /// </summary>
        public FileState Status { get; internal set; }

        /// <summary>
        /// A description about the update
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// An exception if an error occured.
        /// </summary>
        public Exception Exception { get; internal set; }


        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <remarks>
        /// Equals compares the <see cref="Property"/> and the <see cref="Status"/> to see if they correspond.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is UpdatedFileProperty))
                return false;

            UpdatedFileProperty compare = (UpdatedFileProperty)obj;
            // Equality needs the property to match by id, set, type and Value reference, and the
            // same Status.
            return this.Property.Equals(compare.Property) && this.Status.Equals(compare.Status);
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator ==(UpdatedFileProperty item1, UpdatedFileProperty item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator !=(UpdatedFileProperty item1, UpdatedFileProperty item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash reuses FileProperty.GetHashCode and therefore throws for null PropId or
            // PropSetId.
            return this.Property.GetHashCode() + this.Status.GetHashCode();
        }
    }
}
