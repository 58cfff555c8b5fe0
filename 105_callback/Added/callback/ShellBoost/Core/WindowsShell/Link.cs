using System;
using System.Runtime.InteropServices;
using ShellN;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// A shell link (.lnk) held by the shell's link object.
    /// </summary>
    public class Link
    {
        [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
        private class ShellLink
        {
        }

        public Link(object nativeObject = null)
        {
            NativeObject = nativeObject ?? new ShellLink();
        }

        public object NativeObject { get; }

        /// <summary>Loads the link file at <paramref name="path"/>; null when it cannot be loaded and <paramref name="throwOnError"/> is false.</summary>
        public static Link Load(string path, bool throwOnError = true)
        {
            if (path == null)
            {
                if (throwOnError)
                    throw new ArgumentNullException(nameof(path));

                return null;
            }

            try
            {
                var persistFile = (IPersistFile)new ShellLink();
                if (persistFile.Load(path, STGM.STGM_READ).ThrowOnError(throwOnError) != 0)
                    return null;

                return new Link(persistFile);
            }
            catch (Exception e) when (!throwOnError && (e is COMException || e is InvalidCastException || e is PlatformNotSupportedException || e is TypeLoadException))
            {
                return null;
            }
        }
    }
}
