/*
 * Represents a reference read from a source file, with its stored and resolved paths, its update
 * support and a metadata dictionary. Instances are built from add-in contract references through
 * Convert, or from FileReferenceIn inputs through the two list factories. Clone copies the
 * metadata into a new dictionary so the copy can change independently.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileReferences
{
    [Serializable]    
    public sealed class FileReference : BaseRef, ICloneable
    {
        /// <summary>
        /// A null metadata argument becomes an empty dictionary, so Metadata starts non-null in
        /// every constructor.
        /// </summary>
        public FileReference(string refId, string path, string storedPath, string fullPath, UpdateSupport updateSupport, IDictionary<string, string> metadata = null)
            : base(refId, path)
        {
            this.UpdateSupportType = updateSupport;
            this.Metadata = metadata ?? new Dictionary<string, string>();
            this.StoredPath = storedPath;
            this.FullPath = fullPath;
        }

        public FileReference(string refId, string path, string storedPath, string fullPath, UpdateSupport updateSupport, Guid? operationProviderId, IDictionary<string, string> metadata = null)
            : base(refId, path, operationProviderId)
        {
            this.UpdateSupportType = updateSupport;
            this.Metadata = metadata ?? new Dictionary<string, string>();
            this.StoredPath = storedPath;
            this.FullPath = fullPath;
        }

        /// <summary>
        /// Only the base fields are taken from the input. StoredPath and FullPath stay null.
        /// </summary>
        public FileReference(FileReferenceIn fileRefBase, UpdateSupport updateSupport)
            : base(fileRefBase.RefId, fileRefBase.Path, fileRefBase.OperationProviderId)
        {
            this.UpdateSupportType = updateSupport;
            this.Metadata = new Dictionary<string, string>();
        }

        public IDictionary<string, string> Metadata { get; private set; }

        /// <summary>
        /// Replaces the whole dictionary rather than merging into it. Null resets it to empty.
        /// </summary>
        public void SetMetadata(IDictionary<string, string> metadata)
        {
            this.Metadata = metadata ?? new Dictionary<string, string>();
        }

        public UpdateSupport UpdateSupportType { get; set; }
        
        public string FullPath { get; set; }

        public string StoredPath { get; private set; }

        /// <summary>
        /// Path keeps the contract's path as given. FullPath gets the result of
        /// PathExtension.GetAbsolutePath, built from the source file name and that path, unless
        /// toAbsolutePath is false, in which case the contract path is copied unchanged.
        /// </summary>
        public static FileReference Convert(SourceFile srcFile, IFileReference contractFileRef, Guid? providerId, bool toAbsolutePath = true)
        {
            string absPath = (toAbsolutePath == true) ? PathExtension.GetAbsolutePath(srcFile.Name, contractFileRef.Path, true) : contractFileRef.Path;

            return new FileReference(contractFileRef.RefId, contractFileRef.Path, 
                                contractFileRef.StoredPath, absPath
                            , contractFileRef.UpdateSupportType, providerId, contractFileRef.Metadata);
        }

        /// <summary>
        /// Keys compare case-insensitively, so RefIds such as "Tex" and "tex" collide and
        /// Dictionary.Add throws ArgumentException. A null list yields an empty dictionary.
        /// </summary>
        public static Dictionary<string, FileReference> CreateRefIdToClonedFileReferenceDictionary(IEnumerable<FileReferenceIn> list, UpdateSupport updateSupport)
        {
            var dict = new Dictionary<string, FileReference>(StringComparer.InvariantCultureIgnoreCase);

            if (list != null)
                foreach (var item in list)
                    dict.Add(item.RefId, new FileReference(item, updateSupport));

            return dict;
        }

        /// <summary>
        /// Keeps input order and duplicates. A null list yields an empty list rather than null.
        /// </summary>
        public static IEnumerable<FileReference> CreateFileReferencesFromFileReferenceIns(IEnumerable<FileReferenceIn> list, UpdateSupport updateSupport)
        {
            var fileRefs = new List<FileReference>();

            if (list != null)
                foreach (var item in list)
                    fileRefs.Add(new FileReference(item, updateSupport));

            return fileRefs;
        }

        /// <summary>
        /// Strings are immutable, so copying each key/value pair is enough for an independent
        /// dictionary. The new dictionary uses the default comparer whatever comparer the source
        /// used.
        /// </summary>
        public object Clone()
        {
            Dictionary<string, string> cloneMetadata = null;
            if (this.Metadata != null)
            {
                cloneMetadata = new Dictionary<string, string>();
                foreach (var entry in this.Metadata)
                {
                    var value = entry.Value;
                    cloneMetadata.Add(entry.Key, value);
                }
            }
            return new FileReference(this.RefId, this.Path, this.StoredPath, this.FullPath, this.UpdateSupportType, this.OperationProviderId, cloneMetadata);
        }
    }
}
