using System;
using System.AddIn.Contract;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References
{
    /// <summary>
    /// An update file reference with all results as sent by the provider
    /// </summary>
    [Serializable]
    public struct UpdatedFileReference {

        /// <summary>
        /// constructor
        /// </summary>
        public UpdatedFileReference(FileReference reference, FileState status, string description, Exception exception)
            :this()
        {
            // Setters are internal, so outside this assembly a result is fixed once built.
            this.Reference = reference;
            this.Status = status;
            this.Description = description;
            this.Exception = exception;
        }

        /// <summary>
        /// The file reference that is updated
        /// </summary>
        public FileReference Reference { get; internal set; }

        /// <summary>
        /// The state of the updated reference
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
        /// Equals compares the <see cref="Reference"/> and the <see cref="Status"/> and see if it corresponds.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is UpdatedFileReference))
                return false;

            UpdatedFileReference compare = (UpdatedFileReference)obj;
            // Equal only if the references match by RefId and Path and the states match;
            // Description and Exception are ignored.
            if (this.Reference.Equals(compare.Reference))
                return this.Status.Equals(compare.Status);

            // Different references are never equal, whatever their Status.
            return false;
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator ==(UpdatedFileReference item1, UpdatedFileReference item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator !=(UpdatedFileReference item1, UpdatedFileReference item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash combines the reference hash with Status, matching the fields used by Equals.
            return this.Reference.GetHashCode() + this.Status.GetHashCode();
        }
    }
}
