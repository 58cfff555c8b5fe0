/*
 * Serializable value describing one reference read from a file, holding its id, path, stored path,
 * update support and metadata. Equality and hashing use only the id and path.
 */
using System;
using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References{
    [Serializable]
    public struct FileReference {
        public FileReference(string refId, string path, string storedPath, UpdateSupport updateSupportType, IDictionary<string, string> metadata)
            : this() {
            this.RefId = refId;
            this.Path = path;
            this.StoredPath = storedPath;
            this.UpdateSupportType = updateSupportType;
            this.Metadata = metadata;
        }

        public string RefId {
            get;
            private set;
        }

        public string Path {
            get;
            private set;
        }

        public string StoredPath {
            get;
            private set;
        }

        public IDictionary<string, string> Metadata {
            get;
            private set;
        }

        /// <summary>
        /// This is the only property with a public setter, so a caller can change it on a copy
        /// without rebuilding the struct.
        /// </summary>
        public UpdateSupport UpdateSupportType {
            get;
            set;
        }

        public override bool Equals(object obj) {
            if (!(obj is FileReference)) {
                return false;
            }
            FileReference reference = (FileReference)obj;
            // StoredPath, Metadata and UpdateSupportType play no part in equality. A null RefId or
            // Path on this instance throws instead of returning false.
            return this.RefId.Equals(reference.RefId) && this.Path.Equals(reference.Path);
        }

        public static bool operator ==(FileReference item1, FileReference item2) {
            return item1.Equals(item2);
        }
        public static bool operator !=(FileReference item1, FileReference item2) {
            return !item1.Equals(item2);
        }

        public override int GetHashCode() {
            // Sums the hashes of the same two fields that Equals compares, so equal references
            // always hash alike.
            return this.RefId.GetHashCode() + this.Path.GetHashCode();
        }
    }
}
