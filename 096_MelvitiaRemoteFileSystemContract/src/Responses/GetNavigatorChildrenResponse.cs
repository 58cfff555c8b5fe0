/*
 * Same shape as the children listing result, but for the navigator view: items kept as passed plus
 * a subscribe-only flag.
 */
using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts.Responses
{
    public class GetNavigatorChildrenResponse
    {
        public GetNavigatorChildrenResponse(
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
