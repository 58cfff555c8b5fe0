/*
 * Turns a deserialized file item, or a set of separate values, into a file result. It adds a size,
 * a MIME type and a composite-design flag to what SyncItem holds.
 */
using System;
using Autodesk.Common.Exceptions;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    /// <summary>
    /// Returned as response to various api calls.
    /// </summary>
    public class FileSyncItem : SyncItem
    {
        internal FileSyncItem( JsonDeserialization.Responses.Entities.SyncItem src )
            : base( src )
        {
            // The base constructor has already copied the shared fields. The file properties are
            // then required, so an item without them does not become a FileSyncItem.
            var fileProps   = ExceptionUtils.GetNonNullOrThrow( src.Components.FileProperties,
                                                                nameof( src.Components.FileProperties ) );
            // The size arrives as a string, and Int64.Parse uses the current culture. "1024" gives
            // 1024. Text such as "" or "12kb" throws FormatException, a value beyond long's range
            // throws OverflowException, and null throws ArgumentNullException.
            this.Size   = Int64.Parse( fileProps.Size );
            this.MimeType   = fileProps.MimeType;
            this.IsCompositeDesign = src.Attributes.IsCompositeDesign();
        }

        /// <summary>
        /// The size parameter is an int that widens to the long property, so this constructor
        /// cannot carry sizes above int's range.
        /// </summary>
        internal FileSyncItem( string              name,
                               string              id,
                               string              parentFolderId,
                               PathComponent[]     path,
                               DateTimeOffset      createdDate,
                               DateTimeOffset      lastModifiedDate,
                               SyncComponents      components,
                               int                size,
                               string              mineType,
                               bool                isCompositeDesign)
            : base( name,
                    id,
                    parentFolderId,
                    path,
                    createdDate,
                    lastModifiedDate,
                    components )
        {
            this.Size   = size;
            this.MimeType   = mineType;
            this.IsCompositeDesign   = isCompositeDesign;
        }
        #region Public API
        public long    Size             { get; }
        public string  MimeType   { get; }
        public bool  IsCompositeDesign   { get; }
        #endregion
    }
}
