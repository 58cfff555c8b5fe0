/*
 * Carries the subscription folder path for a DiffRefreshNeeded event; the path is set once in the
 * constructor and read-only afterward, and null is stored as given.
 */
using System;
using Autodesk.Common.IO;


namespace Melvitia.Core
{
    internal sealed class DiffRefreshNeededEventArgs : EventArgs
    {
        public DiffRefreshNeededEventArgs(IFolderRelativePath subscriptionFolderPath)
        {
            _subscriptionFolderPath = subscriptionFolderPath;
        }

        private IFolderRelativePath _subscriptionFolderPath;
        public IFolderRelativePath SubscriptionFolderPath => _subscriptionFolderPath;
    }
}
