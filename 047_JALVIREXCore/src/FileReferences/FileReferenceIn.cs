/*
 * Input form of a file reference, carrying only RefId, Path and provider id as the request passed
 * to reference updates. Lists of these are cloned, converted down from FileReference, or turned
 * into add-in contract objects. In that last step, a RefId joined from several ids is split back
 * into one contract reference per id.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Contracts;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.FileReferences
{
    [Serializable]    
    public sealed class FileReferenceIn : BaseRef, ICloneable
    {
        public FileReferenceIn(string refId, string path)
            : base(refId, path)
        {
        }

        public FileReferenceIn(string refId, string path, Guid? operationProviderId)
            : base(refId, path, operationProviderId)
        {
        }

        public FileReferenceIn(BaseRef baseRef)
            : base(baseRef)
        {
        }

        /// <summary>
        /// Hides the protected internal base Path with a public getter so callers can read the
        /// path, while setting it stays inside the class.
        /// </summary>
        public new string Path
        { 
            get { return base.Path; } 
            private set { base.Path = value;}
        }

        /// <summary>
        /// A null input gives an empty list. Each element is copied through Clone, so the new list
        /// shares no instances with the old one.
        /// </summary>
        public static IList<FileReferenceIn> CloneList(IEnumerable<FileReferenceIn> refs)
        {
            var cloneRefs = new List<FileReferenceIn>();

            if (refs != null)
            {
                foreach (var fileRef in refs)
                {
                    cloneRefs.Add(fileRef.Clone() as FileReferenceIn);
                }
            }

            return cloneRefs;
        }

        /// <summary>
        /// Each RefId is split on GlobalConstants.Separator with empty pieces dropped. For example,
        /// a RefId joined by ComposedFileReference from "tex1" and "tex2" with that separator
        /// yields two contract references sharing the same Path and provider id.
        /// </summary>
        public static IList<IFileReferenceIn> ContractList(ICoreAddInFactory addInFactory, IEnumerable<FileReferenceIn> refs)
        {
            var contractRefs = new List<IFileReferenceIn>();

            if (refs != null)
            {
                foreach (var fileRef in refs)
                {
                    foreach (var refId in fileRef.RefId.Split(new string[] { GlobalConstants.Separator }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        contractRefs.Add(addInFactory.CreateFileReferenceIn(refId, fileRef.Path, fileRef.OperationProviderId));
                    }
                }
            }

            return contractRefs;
        }

        /// <summary>
        /// Uses the BaseRef copy constructor, so StoredPath, FullPath, metadata and update support
        /// of each FileReference are dropped.
        /// </summary>
        public static IList<FileReferenceIn> ConvertToFileReferenceIns (IEnumerable<FileReference> refs)
        {
            var fileRefsIn = new List<FileReferenceIn>();

            if (refs != null)
            {
                foreach (var fileRef in refs)
                {
                    fileRefsIn.Add(new FileReferenceIn(fileRef));
                }
            }

            return fileRefsIn;
        }

        /// <summary>
        /// Copies the three base fields. Path is never null here, because the base constructor
        /// turned null into an empty string.
        /// </summary>
        public object Clone()
        {
            return new FileReferenceIn(this.RefId, this.Path, this.OperationProviderId);
        }
    }
}
