using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.Extensions.Comparison;
using Melvitia.Common.Utilities.Collections;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Common.Utilities.ExtensionMethods;
using Newtonsoft.Json;

namespace SyncEngine.Model.Store
{
    /// <summary>
    /// A record to store all sync files/trees. Hold the hash reference to this record for use anywhere the object tree is needed
    /// and just access the store with it to lookup the results.
    ///
    /// The tree stores a list of <see cref="TreeItem"/> that map to other <see cref="ISyncStoreObject"/> held in the store.
    /// </summary>
    public sealed class SyncStoreTree : ISyncStoreObject
    {
        /// <summary>
        /// Private collection of objects, keyed by id.
        /// </summary>
        private readonly KeyedCollectionEx<string, TreeItem> _idToObjects;

        /// <summary>
        /// Serialized under "Id", the same way as SyncStoreFile.
        /// </summary>
        [JsonProperty("Id")]
        private readonly string _id;

        /// <summary>
        /// Creates a document record from a serializer. The tree items are kept in a collection keyed by id,
        /// and a map by hash is built on demand.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="objects"></param>
        public SyncStoreTree(SyncObjectId id, IEnumerable<TreeItem> objects, DateTimeOffset createdAt, DateTimeOffset modifiedAt, string providerMetadata)
            : this (id.Value, objects, createdAt, modifiedAt, providerMetadata)
        {
        }

        /// <summary>
        /// The items must have unique ids, because the keyed collection is keyed by StringId with
        /// ordinal comparison. The binary searches below also assume the incoming order is already
        /// sorted by ordinal id, because nothing here sorts it.
        /// </summary>
        [JsonConstructor]
        public SyncStoreTree(string id, IEnumerable<TreeItem> objects, DateTimeOffset createdAt, DateTimeOffset modifiedAt, string providerMetadata)
        {
            Check.IsNotNullOrWhitespace(id, nameof(id));
            Check.IsNotNull(objects, nameof(objects));
            
            _id = id;
            // Ordinal keys match TreeItem.CompareTo, so the keyed lookup and the binary search
            // agree on identity.
            _idToObjects = objects.ToKeyedCollection(o => o.StringId, StringComparer.Ordinal);
            ProviderMetadata = providerMetadata;
            CreatedAt = createdAt;
            ModifiedAt = modifiedAt;
        }

        /// <summary>
        /// The identifier of the tree.
        /// </summary>
        [JsonIgnore]
        public SyncObjectId Id => new SyncObjectId(_id);
        
        /// <summary>
        /// This is a lazy cache. It is null until the first hash lookup and is reset to null by
        /// every mutation.
        /// </summary>
        private Dictionary<string, TreeItem> _hashToObjectMap;

        /// <summary>
        /// Gets all tree items.
        /// </summary>
        public IReadOnlyCollection<TreeItem> Objects => _idToObjects;

        public string ProviderMetadata { get; }

        /// <summary>
        /// The original creation date for the current tree composition.
        /// </summary>
        public DateTimeOffset CreatedAt { get; }

        /// <summary>
        /// The time this version of the tree was created
        /// </summary>
        public DateTimeOffset ModifiedAt { get; }

        /// <inheritdoc />
        public ISyncStoreObject Normalize() => this;

        /// <summary>
        /// Lookup an object by its hash instead of it's ID. Builds a map of hash => item if one does not exist.
        /// </summary>
        /// <param name="hash">The item hash</param>
        public TreeItem GetObjectByHash(string hash)
        {
            // Returns null for an unknown hash. The first call after a change rebuilds the map in
            // O(n).
            return HashToObjectMap.TryGetValue(hash, out var treeItem) ? treeItem : null;
        }

        /// <summary>
        /// Find an object in the tree by its id.
        /// </summary>
        /// <param name="id">The item id (docId or viewId)</param>
        public TreeItem GetObjectById(SyncObjectId id)
        {
            // Returns null when absent, rather than throwing.
            return _idToObjects.Contains(id.Value) ? _idToObjects[id.Value] : null;
        }

        /// <summary>
        /// Add a new object to the tree at a specified ID. 
        /// </summary>
        internal void AddObject(TreeItem treeItem)
        {
            // Binary search by ordinal id keeps the list sorted. A non-negative result means the
            // id is already present. The complement of a negative result is the insertion point;
            // for example, -3 becomes index 2.
            var index = _idToObjects.BinarySearch(treeItem);
            if (index >= 0)
            {
                throw new InvalidOperationException("treeItem to add already exists.");
            }

            index = ~index;

            // Any insert or replace can change the set of hashes, so the hash map is invalidated
            // after each one.
            _idToObjects.Insert(index, treeItem);
            MarkHashLookupStale();
        }

        /// <summary>
        /// Replace an existing object in the tree at a specified ID.
        /// </summary>
        internal void ReplaceObject(TreeItem treeItem)
        {
            // Matching is by id only. The replacement may carry a different name, type or hash.
            var index = _idToObjects.BinarySearch(treeItem);
            if (index < 0)
            {
                throw new InvalidOperationException("treeItem to replace not found");
            }

            _idToObjects.SetItemAtIndex(index, treeItem);
            MarkHashLookupStale();
        }

        /// <summary>
        /// Remove any object by ID.
        /// </summary>
        /// <param name="id">Unique ID for this object</param>
        internal void RemoveObjectById(SyncObjectId id)
        {
            RemoveObjectById(id.Value);
        }

        internal void RemoveObjectById(string id)
        {
            // Searches with a probe item that has only the id set, because CompareTo looks at
            // nothing but the id.
            var index = BinarySearchTreeItems(_idToObjects, id);

            if (index < 0)
            {
                throw new InvalidOperationException("id to remove not found");
            }

            _idToObjects.RemoveAt(index);
            MarkHashLookupStale();
        }

        /// <summary>
        /// Remove an item by hash directly
        /// </summary>
        internal void RemoveObjectByHash(string hash)
        {
            // Find the id for the hash (by reverse lookup) and remove it
            var treeItem = GetObjectByHash(hash);

            if (treeItem == null)
            {
                throw new InvalidOperationException($"Object with hash '{hash}' not found");
            }
            
            var index = BinarySearchTreeItems(_idToObjects, treeItem.StringId);
            
            if (index < 0)
            {
                throw new InvalidOperationException($"Object with ID '{treeItem.Id}' not found in collection");
            }
                
            // Search backwards for the first item with this ID
            var firstIndex = index;
            // Walks outward to every item that shares the id, then picks the one whose hash
            // matches exactly.
            while (firstIndex > 0 && _idToObjects[firstIndex - 1].Id == treeItem.Id)
            {
                firstIndex--;
            }

            // Search forward from the first index to find the exact item with matching Id and Hash
            var realTreeItemIndex = -1;
            for (var i = firstIndex; i < _idToObjects.Count && _idToObjects[i].Id == treeItem.Id; i++)
            {
                if (_idToObjects[i].Hash == hash)
                {
                    realTreeItemIndex = i;
                    break;
                }
            }

            // verify we actually found the original
            if (realTreeItemIndex < 0)
            {
                throw new InvalidOperationException($"Object with hash '{hash}' and ID '{treeItem.Id}' not found in sorted collection");
            }

            // now remove the item at the hashed position
            _idToObjects.RemoveAt(realTreeItemIndex);
            MarkHashLookupStale();
        }

        private void MarkHashLookupStale() => _hashToObjectMap = null;

        /// <summary>
        /// ToDictionary throws if two items share a hash. The map is cached until the next
        /// mutation.
        /// </summary>
        private Dictionary<string, TreeItem> RegenerateHashMapIfNecessary() => 
            _hashToObjectMap ?? (_hashToObjectMap = _idToObjects.ToDictionary(o => o.Hash, StringComparer.Ordinal));

        private Dictionary<string, TreeItem> HashToObjectMap => RegenerateHashMapIfNecessary();

        private static int BinarySearchTreeItems(IList<TreeItem> list, string id)
        {
            // dirty hack to find an item that we don't care about it's hash (we want to find the first item that matches an Id)
            var compareItem = new TreeItem(name: "", id, TreeItemType.Tree, hash: "");
            return list.BinarySearch(compareItem);
        }

        /// <summary>
        /// A tree representation of a file or folder
        /// </summary>
        public sealed class TreeItem : IComparable<TreeItem>, IEquatable<TreeItem>
        {
            /// <summary>
            /// The name of the item with original case
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Gets the Id of the object.
            /// </summary>
            [JsonIgnore]
            public SyncObjectId Id => new SyncObjectId(StringId);

            /// <summary>
            /// The Id of the object as a string instead
            /// </summary>
            [JsonProperty("Id")]
            internal readonly string StringId;

            /// <summary>
            /// The type of object. Whether a file or folder
            /// </summary>
            public TreeItemType Type { get; }

            /// <summary>
            /// The hash of the object
            /// </summary>
            public string Hash { get; }

            /// <summary>
            /// A tree item that represents a project object but doesn't actually have the data of the item.
            /// </summary>
            /// <param name="name">Display name of the file/folder</param>
            /// <param name="id">Associated ID of the file/folder (View Id for files and Folder ID for folders)</param>
            /// <param name="type">The type of object (file or Folder)</param>
            /// <param name="hash">Reference connection to the referenced object</param>
            public TreeItem(string name, SyncObjectId id, TreeItemType type, string hash)
                : this(name, id.Value, type, hash)
            {
            }

            [JsonConstructor]
            public TreeItem(string name, string id, TreeItemType type, string hash)
            {
                // Only the id is validated. Name and hash may be null or empty.
                Check.IsNotNullOrWhitespace(id, nameof(id));

                Name = name;
                StringId = id;
                Type = type;
                Hash = hash;
            }

            /// <inheritdoc cref="System.IComparable.CompareTo"/>
            public int CompareTo(TreeItem other)
            {
                // Ordering is by id alone, so two items with the same id compare as equal even
                // when their hashes differ.
                return string.Compare(StringId, other.StringId, StringComparison.Ordinal);
            }

            public override int GetHashCode()
            {
                // Name is hashed ignoring case, matching the name comparison in Equals.
                var nameHash = Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
                return HashCodeHelper.GetHashCode(nameHash, StringId, Type, Hash);
            }

            public override bool Equals(object obj)
            {
                return obj is TreeItem other && Equals(other);
            }

            public bool Equals(TreeItem other)
            {
                if (other == null) return false;
                if (ReferenceEquals(this, other)) return true;

                // Equality covers every field. Name ignores case, and Hash is ordinal.
                return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase)
                    && Id == other.Id
                    && Type == other.Type
                    && string.Equals(Hash, other.Hash, StringComparison.Ordinal);
            }
        }
    }
}
