using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;

namespace CloudFileApi
{
   /// <inheritdoc/>
   internal sealed class HydrationRequestManager : IHydrationRequestManager
   {
      /// <summary>
      ///    Creates an instance of <see cref="HydrationRequestManager" />.
      /// </summary>
      /// <param name="RequestInfoFactory">
      ///    An <see cref="IRequestInfoFactory" /> for creating
      ///    <see cref="IRequestInfo" /> objects.
      /// </param>
      public HydrationRequestManager(IRequestInfoFactory RequestInfoFactory)
      {
         // The factory is stored without a null check, so a null factory fails only on the first
         // StartRequest.
         _requestInfoFactory = RequestInfoFactory;
         // Starting the clock at construction means the first real cleanup runs no sooner than 10
         // minutes after startup.
         LastRequestCleanup = DateTime.Now;
         // Keys are lowercased before every lookup and insert, so the ordinal comparer acts
         // case-insensitively here.
         _requestInfoDict = new Dictionary<string, IRequestInfo>(StringComparer.Ordinal);
      }

      /// <summary>
      ///   The last time the <see cref="CleanupRequests" /> method was called.
      /// </summary>
      private DateTime LastRequestCleanup { get; set; }

      /// <inheritdoc />
      public (bool, IReadOnlyRequestInfo) StartRequest(CF_CALLBACK_INFO request)
      {
         lock (_requestInfoDict)
         {
            // After shutdown begins, each new request gets a fresh info object that is cancelled
            // and completed at once. It is never stored, so later cleanup has nothing to wait on.
            if (_shuttingDown)
            {
               // Shutting Down, no more requests.
               IRequestInfo earlyReturn = _requestInfoFactory.Create(request.NormalizedPath);
               earlyReturn.Cancel();
               earlyReturn.Complete((NTStatus)CfapiStatus.STATUS_CLOUD_FILE_REQUEST_CANCELED);
               return (false, earlyReturn);
            }

            // An entry that finished 1 second ago or less is handed back as is. One that finished
            // longer ago is replaced, so a retry gets a new request.
            if (_requestInfoDict.TryGetValue(request.NormalizedPath.ToLowerInvariant(), out IRequestInfo requestInfo))
            {
               // The request is already here.

               if (requestInfo.CompletionTime is not null)
               {
                  // The request info is completed.  See how long ago it finished.
                  TimeSpan? ts = DateTime.Now - requestInfo.CompletionTime;
                  // Example: completion at 10:00:00.0 and a call at 10:00:00.8 gives 0.8 s, so the
                  // old info is reused. At 10:00:01.5 it gives 1.5 s, so a new one is created.
                  if (ts.Value.TotalSeconds > 1)
                  {
                     // If it has only been a second, then return the content.
                     // Otherwise we need a retry.
                     requestInfo = null;
                  }
               }

               // Returning false tells the caller that this request is already being tracked, so
               // it should not start a second download.
               if (requestInfo is not null)
               {
                  // Just return the old request info
                  return (false, requestInfo);
               }
            }

            // Create a new request info
            requestInfo = _requestInfoFactory.Create(request.NormalizedPath);

            // Add the request.
            _requestInfoDict[request.NormalizedPath.ToLowerInvariant()] = requestInfo;

            // Return the request info.
            return (true, requestInfo);
         }
      }

      /// <inheritdoc />
      public void CancelRequest(CF_CALLBACK_INFO request)
      {
         lock (_requestInfoDict)
         {
            // This uses the same staleness rule as StartRequest. An entry completed over 1 second
            // ago is left alone and not cancelled.
            if (_requestInfoDict.TryGetValue(request.NormalizedPath.ToLowerInvariant(), out IRequestInfo requestInfo))
            {
               // The request is already here.

               if (requestInfo.CompletionTime is not null)
               {
                  // The item is completed.  See how long ago it finished.
                  TimeSpan? ts = DateTime.Now - requestInfo.CompletionTime;
                  if (ts.Value.TotalSeconds > 1)
                  {
                     // If it has only been a second, then return the content.
                     // Otherwise we need a retry.
                     requestInfo = null;
                  }
               }
            }

            // requestInfo is null either when the path was never tracked or when it went stale
            // above.
            if (requestInfo is null)
            {
               // The request is already gone.  We don't care to remove it
               // here.  It will be cleaned at the end of the normal sync
               // operation.
               return;
            }

            // Cancel only marks the entry. Removal is left to the time-based cleanup.
            requestInfo.Cancel();
         }
      }

      /// <inheritdoc />
      public void CompleteRequest(CF_CALLBACK_INFO request, NTStatus completionStatus)
      {
         lock (_requestInfoDict)
         {
            if (_requestInfoDict.TryGetValue(request.NormalizedPath.ToLowerInvariant(), out IRequestInfo requestInfo))
            {
               // A completion for an unknown path is ignored without any error.
               requestInfo.Complete(completionStatus);
            }
         }

         // Cleanup runs outside the lock. It is rate-limited, so most calls return at once.
         CleanupRequests();
      }

      /// <summary>
      ///    Internal cleanup of old requests.
      /// </summary>
      /// <param name="now">
      ///    The current time to use for the cleanup.
      /// </param>
      private void CleanupRequestsNow(DateTime now)
      {
         lock (_requestInfoDict)
         {
            // ToList takes a snapshot, so entries can be removed without changing the collection
            // being enumerated. The 2 s age is longer than the 1 s reuse window, so no entry that
            // could still be reused is removed.
            foreach (KeyValuePair<string, IRequestInfo> kv in _requestInfoDict.Where(kv =>
               kv.Value.CompletionTime.HasValue &&
               (now - kv.Value.CompletionTime.Value).TotalSeconds >= 2).ToList())
            {
               _requestInfoDict.Remove(kv.Key);
            }
         }
      }

      /// <summary>
      ///    Cancels all cancelable requests.
      /// </summary>
      private void CancelAllRequests()
      {
         lock (_requestInfoDict)
         {
            foreach (IRequestInfo requestInfo in _requestInfoDict.Values)
            {
               requestInfo.Cancel();
            }
         }
      }

      /// <summary>
      ///    Removes all old requests from the request info dictionary.
      /// </summary>
      public void CleanupRequests()
      {
         DateTime now = DateTime.Now;
         // This throttle reads and writes LastRequestCleanup without holding the lock.
         if ((now - LastRequestCleanup).TotalMinutes < 10)
         {
            return;
         }

         CleanupRequestsNow(now);
         LastRequestCleanup = now;
      }

      /// <inheritdoc />
      private async Task CleanupAllRequestsAsync()
      {
         // The values are copied under the lock, and the wait happens outside it. This keeps
         // CompleteRequest, which needs the lock, free to signal the waiters.
         List<IRequestInfo> wait = new List<IRequestInfo>();
         lock (_requestInfoDict)
         {
            wait = _requestInfoDict.Values.ToList();
         }

         // Each wait blocks a thread-pool thread for up to 30 s. Shutdown therefore takes at most
         // about 30 s, however many requests are pending.
         await Task.WhenAll(wait.Select(requestInfo => Task.Run(() =>
            requestInfo.WaitOne(TimeSpan.FromSeconds(30))))).ConfigureAwait(false);

         // With MaxValue as now, every completed entry counts as old enough and is removed.
         // Entries that never completed stay in the dictionary.
         CleanupRequestsNow(DateTime.MaxValue);
      }

      /// <inheritdoc />
      public async Task ShutdownAsync()
      {
         lock (_requestInfoDict)
         {
            // The flag is set under the lock, so no StartRequest can add an entry after the cancel
            // pass below has run.
            _shuttingDown = true;
         }

         CancelAllRequests();
         await CleanupAllRequestsAsync().ConfigureAwait(false);
      }

      private IRequestInfoFactory _requestInfoFactory;
      private readonly Dictionary<string, IRequestInfo> _requestInfoDict;
      bool _shuttingDown;
   }
}
