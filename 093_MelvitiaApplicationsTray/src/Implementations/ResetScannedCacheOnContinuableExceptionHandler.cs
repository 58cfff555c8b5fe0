/*
 * Clears every record in the scanned project cache whenever the application raises an unhandled
 * continuable exception. The handler is attached in the constructor and detached in Dispose, so it
 * stays active for as long as the object lives undisposed.
 */
using System;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Implementations
{
   internal sealed class ResetScannedCacheOnContinuableExceptionHandler : IDisposable
   {
      private readonly IApplicationEvents _applicationEvents;
      private readonly IScannedProjectCache _scannedProjectCache;

      public ResetScannedCacheOnContinuableExceptionHandler(
         IApplicationEvents applicationEvents,
         IScannedProjectCache scannedProjectCache)
      {
         _applicationEvents = applicationEvents ?? throw new ArgumentNullException(nameof(applicationEvents));
         _scannedProjectCache = scannedProjectCache ?? throw new ArgumentNullException(nameof(scannedProjectCache));

         // Subscribing here means the handler is active as soon as the container builds the
         // object.
         _applicationEvents.UnhandledContinuableException += OnUnhandledContinuableException;
      }

      private void OnUnhandledContinuableException(Exception ex)
      {
         // To ensure that the rerun will be fine to clear the cache.
         _scannedProjectCache.ClearAllRecords();
      }

      /// <summary>
      /// Unsubscribing releases the event source's reference to this object. Without it, the cache
      /// would go on being cleared after disposal.
      /// </summary>
      public void Dispose()
      {
         _applicationEvents.UnhandledContinuableException -= OnUnhandledContinuableException;
      }
   }
}
