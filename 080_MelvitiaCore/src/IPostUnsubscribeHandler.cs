/*
 * Asynchronous, cancellable handler for an unsubscribed subscription, identified by drive type,
 * folder id and store key.
 */
using Melvitia.FileSystem.Common.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    internal interface IPostUnsubscribeHandler
    {
        Task HandleAsync(string driveType, FileSystemId subscriptionFolderId, string storeKey, CancellationToken cancellationToken);
    }
}
