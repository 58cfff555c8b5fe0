/*
 * Holds tree and file store objects keyed by hash, plus the list of active commits, and answers
 * lookups by hash with null on a miss. One constructor parses JSON text for each entry with
 * Newtonsoft.Json; the other takes ready-made dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Autodesk.Extensions;

using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    internal sealed class SyncDocumentCache : ISyncDocumentCache
    {
        private readonly IEnumerable<string> _activeCommits;
        private readonly IReadOnlyDictionary<string, SyncStoreTree> _treeDocuments;
        private readonly IReadOnlyDictionary<string, SyncStoreFile> _fileDocuments;

        /// <summary>
        /// Entries whose JSON deserializes to null, such as the literal null, are dropped, while
        /// malformed JSON throws from Newtonsoft and aborts construction. Keys compare ordinally,
        /// so hashes differing only in case are distinct.
        /// </summary>
        public SyncDocumentCache(IEnumerable<string> activeCommits, IReadOnlyDictionary<string, string> treeDocuments, IReadOnlyDictionary<string, string> fileDocuments)
        {
            _activeCommits = activeCommits;
            var dictionary = new Dictionary<string, SyncStoreTree>(StringComparer.Ordinal);
            foreach (var keyValuePair in treeDocuments)
            {
                var tree = Newtonsoft.Json.JsonConvert.DeserializeObject<SyncStoreTree>(keyValuePair.Value);
                if (tree != null)
                {
                    dictionary[keyValuePair.Key] = tree;
                }
            }
            _treeDocuments = dictionary;

            
            var fileDictionary = new Dictionary<string, SyncStoreFile>(StringComparer.Ordinal);
            foreach (var keyValuePair in fileDocuments)
            {
                var tree = Newtonsoft.Json.JsonConvert.DeserializeObject<SyncStoreFile>(keyValuePair.Value);
                if (tree != null)
                {
                    fileDictionary[keyValuePair.Key] = tree;
                }
            }
            _fileDocuments = fileDictionary;
        }

        /// <summary>
        /// Stores the given dictionaries as they are, so their key comparer and any later changes
        /// by the caller apply to lookups.
        /// </summary>
        public SyncDocumentCache(IEnumerable<string> activeCommits, IReadOnlyDictionary<string, SyncStoreTree>treeDocuments, IReadOnlyDictionary<string, SyncStoreFile> fileDocuments)
        {
            _activeCommits = activeCommits;
            _treeDocuments = treeDocuments;
            _fileDocuments = fileDocuments;
        }

        public IEnumerable<string> GetActiveCommits()
        {
            return _activeCommits;
        }

        /// <summary>
        /// TryGetValue leaves the out value at null on a miss, and that null is returned as is.
        /// </summary>
        public SyncStoreFile? LoadFileObject(string hash)
        {
            _fileDocuments.TryGetValue(hash, out var objectToReturn);
            return objectToReturn;
        }

        public SyncStoreTree? LoadTreeObject(string hash)
        {
            _treeDocuments.TryGetValue(hash, out var objectToReturn);
            return objectToReturn;
        }
    }
}
