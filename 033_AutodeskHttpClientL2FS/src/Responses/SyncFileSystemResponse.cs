/*
 * Converts one page of a deserialized sync result into public types. Added items become file or
 * folder sync items, deleted entries become typed ids, and the next sync token and the three flags
 * are copied unchanged. An added item's kind is decided by which property component it carries,
 * and a deleted entry's kind by its type string. An entry that fits neither kind makes the
 * constructor throw.
 */
using System;
using System.IO;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public class SyncFileSystemResponse
    {
        private const string FileType = "File";
        private const string FolderType = "Folder";

        internal SyncFileSystemResponse(JsonDeserialization.Responses.SyncFileSystemResponse src)
        {
            NextSyncToken = src.NextSyncToken;
            MoreData = src.MoreData;
            ClearLocalData = src.ClearLocalData;
            IndexComplete = src.IndexComplete;
            AddedItems = NullableReferenceTypesSupport.Enumerable.ToArray(NullableReferenceTypesSupport.Enumerable.Select<JsonDeserialization.Responses.Entities.SyncItem, SyncItem>(src.Items, CreateSyncItem));
            DeletedItems = NullableReferenceTypesSupport.Enumerable.ToArray(NullableReferenceTypesSupport.Enumerable.Select<JsonDeserialization.Responses.Entities.TypedItemId, TypedItemId>(src.Deleted, CreateDeletedItem));
        }

        public System.Collections.Generic.IEnumerable<SyncItem> AddedItems { get; }

        public System.Collections.Generic.IEnumerable<TypedItemId> DeletedItems { get; }

        public string NextSyncToken { get; }

        public bool MoreData { get; }

        public bool ClearLocalData { get; }

        public bool IndexComplete { get; }

        private static SyncItem CreateSyncItem(JsonDeserialization.Responses.Entities.SyncItem item)
        {
            // File properties are checked first, so an item that carries both file and folder
            // components becomes a FileSyncItem.
            if (item.Components.FileProperties != null)
            {
                return new FileSyncItem(item);
            }
            else if (item.Components.FolderProperties != null)
            {
                return new FolderSyncItem(item);
            }

            // Name and type are read from the item-properties component only to build the error
            // message.
            throw new InvalidDataException("Unexpected item encountered. Name="
                + item.Components.ItemProperties.Name + ", Type=" + item.Components.ItemProperties.Type);
        }

        private static TypedItemId CreateDeletedItem(JsonDeserialization.Responses.Entities.TypedItemId item)
        {
            // A type string other than the two known values throws here, during construction.
            EntityType entityType = ToEntityType(item.Type);
            return new TypedItemId(item.Id, entityType);
        }

        private static EntityType ToEntityType(string type)
        {
            // The comparison is case-sensitive, so "Folder" matches and "folder" throws.
            if (type.Equals(FolderType, StringComparison.InvariantCulture))
            {
                return EntityType.Folder;
            }
            else if (type.Equals(FileType, StringComparison.InvariantCulture))
            {
                return EntityType.File;
            }

            throw new InvalidOperationException("Unexpected type encountered. Type=" + type);
        }
    }
}
