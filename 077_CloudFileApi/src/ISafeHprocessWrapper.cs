using System;
using Vanara.PInvoke;

namespace CloudFileApi
{
   /// <summary>An owned process handle that can be tested, read and released.</summary>
   public interface ISafeHprocessWrapper : IDisposable
   {
      bool IsInvalid { get; }

      IntPtr DangerousGetHandle();

      Kernel32.SafeHPROCESS GetSafeHPROCESS();
   }
}
