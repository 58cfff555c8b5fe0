/*
 * Wraps a Vanara process handle behind ISafeHprocessWrapper and passes validity checks, raw handle
 * access and disposal through to it.
 */
using System;
using Vanara.PInvoke;

namespace CloudFileApi
{
   /// <inheritdoc />
   internal sealed class SafeHprocessWrapper : ISafeHprocessWrapper
   {
      public SafeHprocessWrapper(Kernel32.SafeHPROCESS safeHPROCESS)
      {
         _safeHprocess = safeHPROCESS;
      }

      /// <inheritdoc />
      public bool IsInvalid => _safeHprocess.IsInvalid;

      /// <inheritdoc />
      public IntPtr DangerousGetHandle()
      {
         return _safeHprocess.DangerousGetHandle();
      }

      /// <inheritdoc />
      public void Dispose()
      {
         _safeHprocess.Dispose();
      }

      /// <summary>
      /// Returns the wrapped handle object itself, so disposing either the wrapper or this result
      /// releases the same process handle.
      /// </summary>
      public Kernel32.SafeHPROCESS GetSafeHPROCESS()
      {
         return _safeHprocess;
      }

      private readonly Kernel32.SafeHPROCESS _safeHprocess;
   }
}
