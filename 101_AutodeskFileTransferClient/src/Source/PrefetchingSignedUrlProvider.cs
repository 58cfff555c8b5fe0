using Autodesk.FileTransfer.Client.Contracts;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Source
{
    /// <summary>
    /// Hands out signed upload URLs one part at a time. When the current batch nears its expiry, it
    /// fetches the next batch in the background. Its state fields are unsynchronized, so calls must
    /// not overlap.
    /// </summary>
    internal sealed class PrefetchingSignedUrlProvider : ISignedUrlProvider
    {
        // --- Provided at construction ---
        private readonly IClientConfiguration _clientConfiguration;
        /// <summary>
        /// Given a first part number, returns the URLs with their part sizes in part order. A null
        /// or empty result is treated as failure.
        /// </summary>
        private readonly Func<int, CancellationToken, Task<IReadOnlyList<(Uri url, long partSize)>>> _fetchUrls;
        /// <summary>
        /// Reads the expiry from a URL. Null means it is unknown, which turns off background
        /// prefetching.
        /// </summary>
        private readonly Func<Uri, DateTimeOffset?> _tryGetExpiry;

        // --- Current batch state (mutated by Advance and background fetch delivery) ---
        private Queue<(Uri url, long partSize)> _activeBatchQueue = new Queue<(Uri, long)>();
        private DateTimeOffset? _activeBatchExpiryUtc;

        // --- Background fetch bookkeeping ---
        // Kept as a Task (not a flag) so callers can await delivery without polling.
        // _partNumberAtTimeOfRefresh records the fetch baseline so HandoffToRefreshedBatchAsync
        // can calculate how many URLs the workers consumed during the overlap window.
        private Task<(Queue<(Uri url, long partSize)> urls, DateTimeOffset? expiry)> _refreshTask;
        /// <summary>
        /// The part number passed to the in-flight background fetch. It is compared with later part
        /// numbers to drop stale URLs.
        /// </summary>
        private int _partNumberAtTimeOfRefresh;

        public PrefetchingSignedUrlProvider(
            IClientConfiguration clientConfiguration,
            Func<int, CancellationToken, Task<IReadOnlyList<(Uri url, long partSize)>>> fetchUrls,
            Func<Uri, DateTimeOffset?> tryGetExpiry)
        {
            _clientConfiguration = clientConfiguration ?? throw new ArgumentNullException(nameof(clientConfiguration));
            _fetchUrls = fetchUrls ?? throw new ArgumentNullException(nameof(fetchUrls));
            _tryGetExpiry = tryGetExpiry ?? throw new ArgumentNullException(nameof(tryGetExpiry));
        }

        /// <summary>
        /// Returns the URL at the head of the queue without consuming it. Advance must be called
        /// once the part is used, or the same URL is returned again.
        /// </summary>
        public async Task<(Uri url, long size)> GetSignedUrlAsync(int partNumber, CancellationToken cancellationToken)
        {
            // Step 1: If the refresh task has silently completed, adopt the new batch now.
            // This keeps the burden of advancing them off the worker's critical path.
            if ((_refreshTask != null && _refreshTask.IsCompleted)
                || (_refreshTask != null && _partNumberAtTimeOfRefresh != partNumber))
            {
                // The hand-off also runs when the part number has moved since the fetch was
                // launched, and that case awaits the fetch inline.
                await HandoffToRefreshedBatchAsync(partNumber).ConfigureAwait(false);
            }

            // On every call for part N, we return the first URL in the queue.
            // The position is advanced separately through Advance().
            if (_activeBatchQueue.Count == 0)
            {
                // This path also throws InvalidOperationException when the fetch returns no URLs.
                await RefreshUrlsAsync(partNumber, cancellationToken);
            }
            // This runs after the queue is filled, so the expiry checked is that of the batch just
            // returned.
            TriggerFetchIfNeeded(partNumber, cancellationToken);

            var nextSignedUrl = _activeBatchQueue.Peek();
            return nextSignedUrl;
        }

        /// <summary>
        /// Dequeues one URL. On an empty queue it does nothing, so extra calls are harmless.
        /// </summary>
        public void Advance()
        {
            if (_activeBatchQueue.Count > 0)
            {
                _activeBatchQueue.Dequeue();
            }
        }

        /// <summary>
        /// Adopts the batch of an in-flight background fetch if there is one; otherwise fetches
        /// a new batch in the foreground.
        /// </summary>
        public async Task RefreshUrlsAsync(int partNumber, CancellationToken cancellationToken)
        {
            // If a background fetch was launched by TriggerFetchIfNeeded but
            // the queue is empty before the next worker's request arrives, on the hot path above,
            // we'd reach RefreshUrlsAsync with queue.Count == 0 while _refreshTask is still in
            // flight. Calling FetchAndActivateBatchAsync directly would launch a second
            // concurrent fetch alongside the background one.
            // Instead we await the existing task - the URLs are already on their way.
            await (_refreshTask != null ? HandoffToRefreshedBatchAsync(partNumber) : FetchAndActivateBatchAsync(partNumber, cancellationToken))
                .ConfigureAwait(false);
        }

        // ---- Internal helpers ----

        /// <summary>
        /// Launches a background refresh task only when all three guards pass:
        ///   1. No background fetch is in flight.
        ///   2. There is an expiry timestamp to base time-based check on.
        ///   3. We are within the configured expiry buffer window.
        /// </summary>
        private void TriggerFetchIfNeeded(int currentPartNumber, CancellationToken ct)
        {
            // Guard 1: skip while a background fetch is still in flight.
            if (_refreshTask != null && !_refreshTask.IsCompleted)
            {
                return; // Already fetching — don't launch a second, overlapping fetch.
            }

            // Guard 2: skip if we don't have an expiry timestamp to base the decision on.
            // We never want to make premature requests for URLs before the timestamp is known
            // from an earlier fetch.
            bool hasExpiry = _activeBatchExpiryUtc.HasValue;
            // The default value is never compared, because hasExpiry guards it.
            DateTimeOffset expiry = _activeBatchExpiryUtc ?? default;
            var buffer = TimeSpan.FromSeconds(_clientConfiguration.SignedUrlExpiryBufferSeconds);
            // Example: with expiry at 12:10:00 and a 60-second buffer, fetching starts at 12:09:00
            // or later.
            bool withinBuffer = hasExpiry && DateTimeOffset.UtcNow >= expiry - buffer;

            if (!withinBuffer)
            {
                return;
            }

            // Snapshot the current part number as the baseline before spawning the task.
            // HandoffToRefreshedBatchAsync uses this to calculate how far the worker pool has
            // advanced during the overlap window, and skip that many URLs from the new batch.

            // Launch the background fetch but do NOT await it here.
            // HandoffToRefreshedBatchAsync will pick up the result at the natural transition
            // point, keeping the wait off the request path.
            _partNumberAtTimeOfRefresh = currentPartNumber;
            // The token given here also cancels the background fetch. A fault surfaces only when
            // the hand-off awaits the task.
            _refreshTask = FetchNewBatchAsync(_partNumberAtTimeOfRefresh, ct);
        }

        private async Task HandoffToRefreshedBatchAsync(int currentPartNumber)
        {
            if (_refreshTask == null) return;
            // The task is cleared before the await, so a faulted fetch rethrows only once and
            // the next call starts afresh.
            var refreshTask = _refreshTask;
            _refreshTask = null;
            var (newUrls, newExpiry) = await refreshTask.ConfigureAwait(false);

            // The background fetch starts its batch at the part number that was current when
            // it was launched, so the first URLs in the new batch may cover parts that were
            // already handed to workers in the meantime.
            //
            // The refresh task was triggered when workers were at the baseline part number.
            // By the time the new batch arrives, those workers have been advanced to
            // currentPartNumber. The difference tells us exactly how many of the new batch's
            // opening URLs are stale and must be discarded.
            //
            // Example:
            //   baseline     = 3  (workers were at part 3 when fetch was launched)
            //   currentPartNumber = 7  (workers have consumed parts 3,4,5,6)
            //   skipCount    = 4  (URLs for parts 3,4,5,6 in the new batch are already in flight)
            //   → discard new batch URLs [0..3], start consuming from index 4
            int skipCount = currentPartNumber - _partNumberAtTimeOfRefresh;

            // This stops when the batch runs out, so a large skip yields an empty queue. The next
            // call then fetches in the foreground.
            for (int i = 0; i < skipCount && newUrls.Count > 0; i++)
            {
                newUrls.Dequeue();
            }

            _activeBatchQueue = newUrls;
            _activeBatchExpiryUtc = newExpiry;
            // Clearing the task reopens Guard 1 for the next background fetch.
            _refreshTask = null;
        }

        /// <summary>
        /// Foreground fetch used by <see cref="GetSignedUrlAsync"/> when the active batch is empty
        /// and no background fetch is in flight. Awaited inline.
        /// </summary>
        private async Task FetchAndActivateBatchAsync(int partNumber, CancellationToken ct)
        {
            var (newUrls, newExpiry) = await FetchNewBatchAsync(partNumber, ct).ConfigureAwait(false);

            // The old queue is replaced, not appended to.
            _activeBatchQueue = newUrls;
            _activeBatchExpiryUtc = newExpiry;
        }

        private async Task<(Queue<(Uri, long)>, DateTimeOffset?)> FetchNewBatchAsync(int firstPart, CancellationToken ct)
        {
            var urls = await _fetchUrls(firstPart, ct).ConfigureAwait(false);

            if (urls == null || urls.Count == 0)
            {
                // An empty batch fails here so that GetSignedUrlAsync never peeks an empty queue.
                throw new InvalidOperationException("Failed to fetch any new signed URLs.");
            }

            var queueOfUrls = new Queue<(Uri, long)>(urls);
            // The expiry of the whole batch is taken from its first URL; the others are assumed to
            // expire no earlier.
            var newUrlsExpiry = _tryGetExpiry(urls[0].url);

            return (queueOfUrls, newUrlsExpiry);
        }
    }
}
