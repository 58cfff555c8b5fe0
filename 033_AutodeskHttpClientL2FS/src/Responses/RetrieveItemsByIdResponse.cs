/*
 * Builds a read-only list of public sync items from deserialized items, choosing the file or
 * folder type from the name in each item's type-id schema. A second constructor takes items that
 * are already built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public sealed class RetrieveItemsByIdResponse
    {
        internal RetrieveItemsByIdResponse(IEnumerable<JsonDeserialization.Responses.Entities.SyncItem> items)
        {
            Check.IsNotNull(items, nameof(items));

            List<SyncItem> syncItems = new List<SyncItem>();
            syncItems.AddRange(items.Select(i => CreateSyncItem(i)));

            Items = syncItems.AsReadOnly();
        }

        internal RetrieveItemsByIdResponse(IEnumerable<SyncItem> items)
        {
            // The sequence is stored as passed, so Items is the caller's own object.
            Items = items;
        }

        public IEnumerable<SyncItem> Items { get; }

        private static SyncItem CreateSyncItem(JsonDeserialization.Responses.Entities.SyncItem item)
        {
            // The Schema constructor throws when TypeId is not exactly name-version, e.g.
            // "a-b-1.0" splits into three parts.
            Schema typeSchema = new Schema(item.TypeId);
            switch (Schemas.Assets.ToEntityType(typeSchema.Name))
            {
                case EntityType.File:
                    return new FileSyncItem(item);

                case EntityType.Folder:
                    return new FolderSyncItem(item);

                default:
                    // A type name that maps to neither File nor Folder throws, which ends the
                    // whole construction, so no partial list is kept.
                    throw new InvalidOperationException("Invalid item type: " + typeSchema.Name);
            }
        }
    }
}
