/*
 * Base for the file reference types: it holds a reference id, a path and an optional operation
 * provider id. Equality and hashing depend on RefId alone.
 */
using System;

namespace JALVIREX.Core.FileReferences
{
    [Serializable]    
    public abstract class BaseRef
    {
        /// <summary>
        /// A null path is stored as an empty string, so Path is never null after construction.
        /// RefId is stored as given.
        /// </summary>
        protected BaseRef(string refId, string path)
        {            
            this.RefId = refId;
            this.Path = path ?? string.Empty;
        }

        protected BaseRef(string refId, string path, Guid? operationProviderId)
            : this(refId, path)
        {
            this.OperationProviderId = operationProviderId;            
        }

        /// <summary>
        /// Copies RefId, Path and OperationProviderId from any subclass instance, so a
        /// FileReference can be reduced to its base fields.
        /// </summary>
        protected BaseRef(BaseRef baseRef)
            : this(baseRef.RefId, baseRef.Path, baseRef.OperationProviderId)
        {
        }
                            
        public string RefId { get; }

        /// <summary>
        /// The setter is protected. FileReferenceIn hides this property with a public getter so
        /// callers outside the assembly can read the path.
        /// </summary>
        protected internal string Path { get; protected set;}
        
        public Guid? OperationProviderId { get; internal set; }

        /// <summary>
        /// Equality compares only RefId, ordinally and case-sensitively. Path and
        /// OperationProviderId are ignored, and instances of different subclasses with the same
        /// RefId count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var refObj = obj as BaseRef;

            if (refObj == null)
                return false;

            return this.RefId.Equals(refObj.RefId);
        }

        /// <summary>
        /// Hashes RefId alone to match Equals, so equal references fall into the same hash bucket.
        /// </summary>
        public override int GetHashCode()
        {            
            return this.RefId.GetHashCode();
        }
    }
}
