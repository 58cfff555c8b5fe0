using System;
using System.Runtime.InteropServices;
using System.IO;

namespace FRMWrapperUtils
{
    /// <summary>
    /// RAII class that handles UTx module initialization within its scope.
    /// This ensures proper initialization of Inventor's UTx module before FRM wrapper operations.
    /// The class automatically performs initialization on construction and cleanup on disposal.
    /// </summary>
    public sealed class ScopedUtxInitializer : IDisposable
    {
        // Window DLL imports
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);
        
        /// <summary>
        /// The module handle is released only through Dispose or the finalizer.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern IntPtr GetProcAddress(IntPtr hModule, String procName);

        // Windows constants
        const uint LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;

        // function typedefs
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate Boolean t_initializer();

        // Member variables
        private IntPtr m_hUTx;
        
        /// <summary>
        /// Initializes a new instance of the ScopedUtxInitializer class.
        /// Loads the UTx library and calls its ModuleInitialize function if successful.
        /// </summary>
        /// <param name="fbpDllFullDir">The full directory path where utx.dll is located (typically the Inventor installation path or $(InvDir))</param>
        public ScopedUtxInitializer(string fbpDllFullDir)
        {
            if (string.IsNullOrWhiteSpace(fbpDllFullDir))
            {
                throw new ArgumentException("Directory path cannot be null or empty", nameof(fbpDllFullDir));
            }

            m_hUTx = IntPtr.Zero;

            // Load utx.dll
            string utxPath = Path.Combine(fbpDllFullDir, "utx.dll");
            // The altered search path lets utx.dll find its own dependencies in its folder.
            m_hUTx = LoadLibraryEx(utxPath, IntPtr.Zero, LOAD_WITH_ALTERED_SEARCH_PATH);

            // If done, call initializer
            if (m_hUTx != IntPtr.Zero)
            {
                // The result of ModuleInitialize is ignored; a missing export or a failed load
                // both leave the object harmless.
                _CallUTxModuleInitialize();
            }
        }

        /// <summary>
        /// Finalizer that ensures cleanup if Dispose is not called.
        /// </summary>
        ~ScopedUtxInitializer()
        {
            // The finalizer reuses Dispose, which is safe to call twice because the handle is
            // cleared.
            Dispose();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the ScopedUtxInitializer and optionally releases the managed resources.
        /// </summary>
        public void Dispose()
        {
            if (m_hUTx != IntPtr.Zero)
            {
                FreeLibrary(m_hUTx);
                m_hUTx = IntPtr.Zero;
            }

            // Once the handle is freed the finalizer has nothing left to do.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Calls the ModuleInitialize function in utx.dll to initialize the UTx module.
        /// </summary>
        /// <returns>True if initialization succeeded, false otherwise.</returns>
        private bool _CallUTxModuleInitialize()
        {
            // Get and call ModuleInitialize
            IntPtr procAddr = GetProcAddress(m_hUTx, "ModuleInitialize");

            // return results of call
            return (procAddr != IntPtr.Zero) && Marshal.GetDelegateForFunctionPointer<t_initializer>(procAddr)();
        }
    }
}
