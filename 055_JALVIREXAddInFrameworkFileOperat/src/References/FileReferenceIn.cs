/*
 * Serializable input naming one reference to update by id, path and an optional provider id.
 * Equality and hashing use all three fields.
 */
using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References{
    [Serializable]
    public struct FileReferenceIn {
        public FileReferenceIn(string refId, string path, Guid? providerId)
            : this() {
            this.RefId = refId;
            this.Path = path;
            this.ProviderId = providerId;
        }

        public string RefId {
            get;
            private set;
        }

        public string Path {
            get;
            private set;
        }

        /// <summary>
        /// May be null. Code outside this assembly can set it only through the constructor.
        /// </summary>
        public Guid? ProviderId {
            get;
            internal set;
        }

        public override bool Equals(object obj) {
            if (obj is FileReferenceIn) {
                FileReferenceIn otherObject = (FileReferenceIn)obj;
                // Because ProviderId is a nullable Guid, two null ids compare equal. A null RefId
                // or Path on this instance throws.
                return this.RefId.Equals(otherObject.RefId) && this.Path.Equals(otherObject.Path) && this.ProviderId.Equals(otherObject.ProviderId);
            } else {
                return false;
            }
        }

        public static bool operator ==(FileReferenceIn item1, FileReferenceIn item2) {
            return item1.Equals(item2);
        }
        public static bool operator !=(FileReferenceIn item1, FileReferenceIn item2) {
            return !item1.Equals(item2);
        }

        public override int GetHashCode() {
            // A null Guid? hashes to zero, so a missing provider id adds nothing to the sum.
            return this.RefId.GetHashCode() + this.Path.GetHashCode() + this.ProviderId.GetHashCode();
        }
    }
}
