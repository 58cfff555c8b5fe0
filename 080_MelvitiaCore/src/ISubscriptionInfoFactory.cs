/*
 * Creates the ISubscriptionInfo bundle from a subscription, a root folder and local actions. It
 * also deletes a subscription, identified by drive type, folder id and store key, from a given
 * sync store and returns a bool.
 */
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Core.SubscriptionManager;
using SyncEngine;

namespace Melvitia.Core
{
    internal interface ISubscriptionInfoFactory
    {
        ISubscriptionInfo Create(ISubscription subscription, FileSystemPath rootFolderPath, ISyncLocalActions syncLocalActions);

        bool DeleteSubscription(string driveType, FileSystemId subscriptionFolderId, string storeKey, ISyncStore syncStore);
    }
}
