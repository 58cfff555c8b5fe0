namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    using Autodesk.Extensions;
    using Autodesk.HttpClient.L2FS.Requests;
    using Autodesk.HttpClient.L2FS.Responses.Entities;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Helpers around IL2FSClient calls.
    /// </summary>
    internal static class L2FSClientExtensions
    {
        /// <exception cref="ArgumentNullException">We will raise this error if the context, client, or item id is null.</exception>
        /// <exception cref="InvalidOperationException">We throw this error IFF we get more than one response when only expecting one item.</exception>
        public static async Task<SyncItem> RetrieveSingleItemByIdAsync(this IL2FSClient client, IL2FSContext l2FSContext, string itemId, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(l2FSContext, nameof(l2FSContext));
            Check.IsNotNull(client, nameof(client));
            Check.IsNotNull(itemId, nameof(itemId));

            // The batch lookup takes a list of ids, so a single id is wrapped in a one-element
            // array.
            var items = new[] { itemId };
            var request = new RetrieveItemsByIdRequest(l2FSContext, items, requestId);
            var response = await client.RetrieveItemsByIdAsync(request, cancellationToken).ConfigureAwait(false);
            var responseItems = response.Items.ToList();
            var responseCount = responseItems.Count;
            // More than one result for a single id violates the lookup's contract and throws
            // rather than choosing one.
            if (responseCount > 1)
            {
                throw new InvalidOperationException($"Expected <= 1 item but got {responseCount} for ID: {itemId}");
            }

            // An unknown id gives an empty response, which is returned as null, so callers must
            // handle null.
            return responseCount == 1 ? responseItems[0] : null;
        }
    }
}
