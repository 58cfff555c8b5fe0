/*
 * Result of a children listing: the items plus a subscribe-only flag. The items sequence is kept
 * as passed, so a lazy sequence is enumerated again on each read.
 */
using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts.Responses
{
    public sealed class GetChildrenResponse
    {
        public GetChildrenResponse(
            IEnumerable<RemoteFileSystemItem> items,
            bool isSubscribeOnly
        )
        {
            Items = items;
            IsSubscribeOnly = isSubscribeOnly;
        }

        public IEnumerable<RemoteFileSystemItem> Items { get; }

        public bool IsSubscribeOnly { get; }
    }
}
