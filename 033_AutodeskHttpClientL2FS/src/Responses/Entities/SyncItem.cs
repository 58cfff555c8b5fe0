/*
 * Base result for files and folders, built either from a deserialized item or from separate
 * values. The JSON constructor flattens nested fields: the name and parent folder id come from
 * itemProperties, and the dates from the createdBy and lastModifiedBy entries. The path is
 * converted into an array of PathComponent, and the remaining components are wrapped in
 * SyncComponents.
 */
using System;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;
using System.Linq;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    /// <summary>
    /// Returned as response to various api calls.
    /// </summary>
    public class SyncItem
    {
        /// <summary>
        /// Every nested object read here must be non-null: Components, ItemProperties, CreatedBy,
        /// LastModifiedBy and Path. Otherwise construction fails with a NullReferenceException, or
        /// for Path with an ArgumentNullException from Select.
        /// </summary>
        internal SyncItem( JsonDeserialization.Responses.Entities.SyncItem src )
        {
            this.Name   = src.Components.ItemProperties.Name;
            this.Id   = src.Id;
            this.ParentFolderId   = src.Components.ItemProperties.ParentFolderId;
            this.CreatedDate   = src.CreatedBy.Date;
            this.LastModifiedDate   = src.LastModifiedBy.Date;
            // ToArray copies the converted path at construction, in the same order as the source
            // entries.
            this.Path   = src.Components.Path
                             .Select( p => new PathComponent( p ) )
                             .ToArray();
            this.Components = new SyncComponents( src.Components );
        }

        internal SyncItem( string              name,
                           string              id,
                           string              parentFolderId,
                           PathComponent[]     path,
                           DateTimeOffset      createdDate,
                           DateTimeOffset      lastModifiedDate,
                           SyncComponents      components )
        {
            this.Name             = name;
            this.Id               = id;
            this.ParentFolderId   = parentFolderId;
            // Stored as the same array reference that was passed in, not as a copy.
            this.Path             = path;
            this.CreatedDate      = createdDate;
            this.LastModifiedDate = lastModifiedDate;
            this.Components       = components;
        }

        #region Public API
        /// <summary>a.k.a. itemProperties.name</summary>
        public string            Name             { get; }
        /// <summary>a.k.a. fileId or folderId</summary>
        public string            Id               { get; }
        /// <summary>a.k.a. itemProperties-parentFolderId</summary>
        public string            ParentFolderId   { get; }
        public PathComponent[]   Path             { get; }
        /// <summary>a.k.a. createdBy.date</summary>
        public DateTimeOffset    CreatedDate      { get; }
        /// <summary>a.k.a. lastModifiedBy.date</summary>
        public DateTimeOffset    LastModifiedDate { get; }
        public SyncComponents    Components       { get; }
        #endregion
    }
}
