/*
 * Event data listing changed items by relative path for one provider. DirectoryUpdatedEventArgs
 * adds whether the refresh should be recursive. The path sequence is checked with IsNotNull and
 * then stored as the reference passed in.
 */
using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public class ItemRelativePathsEventArgs : EventArgs
    {
        public IEnumerable<string> ItemRelativePaths { get; }
        public Guid ProviderId { get; }
        public ItemRelativePathsEventArgs(IEnumerable<string> itemRelativePaths, Guid providerId)
        {
            itemRelativePaths.IsNotNull(nameof(itemRelativePaths));
            ItemRelativePaths = itemRelativePaths;
            ProviderId = providerId;
        }
    }

    public class DirectoryUpdatedEventArgs : ItemRelativePathsEventArgs
    {
        public bool RefreshItemsRecursively { get; }

        public DirectoryUpdatedEventArgs(IEnumerable<string> itemRelativePaths, Guid providerId, bool refreshItemsRecursively) :
            base(itemRelativePaths, providerId)
        {
            RefreshItemsRecursively = refreshItemsRecursively;
        }
    }
}
