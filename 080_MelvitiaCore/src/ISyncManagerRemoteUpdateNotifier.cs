/*
 * Reports whether initial remote updates are still pending for a subscription path.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core
{
    public interface ISyncManagerRemoteUpdateNotifier
    {
        bool AreInitialUpdatesPending(IFolderRelativePath subscriptionPath);
    }
}
