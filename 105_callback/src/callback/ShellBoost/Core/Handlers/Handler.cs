/*
 * Base class for shell handler COM objects. The shell initializes an instance through one of three
 * initializer interfaces. Each one records the access mode plus one of these, which subclasses
 * then read: a shell item wrapper, a file path, or a managed stream over the native IStream. The
 * class also stores whatever site the host hands over and answers site queries from it. Virtual
 * methods register or unregister the concrete subclass type as an in-process or out-of-process COM
 * server, and a Trace helper prefixes each message with the calling member's name.
 */
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ShellN;

namespace callback.ShellBoost.Core.Handlers
{
    [ComVisible(true)]
    public abstract class Handler : IInitializeWithItem, IInitializeWithFile, IInitializeWithStream, IObjectWithSite
    {
        protected Handler()
        {
            // CallerMemberName makes the prefix ".ctor" here, so the log line reads ".ctor:
            // Handler ctor " followed by the subclass's full type name.
            Trace(TraceLevel.Info, "Handler ctor " + GetType().FullName);
        }
        /// <summary>
        /// Shared by all three initializers: whichever ran last decides the value.
        /// </summary>
        public STGM Mode { get; private set; }

        /// <summary>
        /// Each initializer sets only its own property, so Item, FilePath and Stream stay null
        /// unless their own initializer was called.
        /// </summary>
        public Item Item { get; private set; }

        public string FilePath { get; private set; }

        public Stream Stream { get; private set; }
        protected System.Runtime.InteropServices.ComTypes.IStream NativeStream { get; private set; }

        /// <summary>
        /// Virtual so a subclass can change how the value that SetSite stores and GetSite reads is
        /// kept.
        /// </summary>
        protected virtual object Site { get; set; }

        protected virtual void Trace(TraceLevel level, string value, [CallerMemberName] string methodName = null)
        {
            ShellFolderServer.Trace(level, methodName + ": " + value);
        }
        // IInitializeWithStream
        HRESULT IInitializeWithStream.Initialize(System.Runtime.InteropServices.ComTypes.IStream pstream, STGM grfMode)
        {
            Trace(TraceLevel.Verbose, "stream:" + pstream + " mode: " + grfMode.ToString());
            // The exception reaches the COM caller as a failure HRESULT, and nothing is stored, so
            // the earlier mode and stream stay as they were.
            if (pstream == null) throw new ArgumentNullException(nameof(pstream));
            Mode = grfMode;
            NativeStream = pstream;
            Stream = new StreamOnIStream(NativeStream);
            return (HRESULT)HRESULTS.S_OK;
        }
        // IInitializeWithFile
        HRESULT IInitializeWithFile.Initialize(string pszFilePath, STGM grfMode)
        {
            Trace(TraceLevel.Verbose, "pszFilePath:" + pszFilePath + " mode: " + grfMode.ToString());
            if (pszFilePath == null) throw new ArgumentNullException(nameof(pszFilePath));
            Mode = grfMode;
            FilePath = pszFilePath;
            return (HRESULT)HRESULTS.S_OK;
        }
        // IInitializeWithItem
        HRESULT IInitializeWithItem.Initialize(IShellItem psi, STGM grfMode)
        {
            Trace(TraceLevel.Verbose, "psi:" + psi + " mode: " + grfMode.ToString());
            if (psi == null) throw new ArgumentNullException(nameof(psi));
            Mode = grfMode;
            Item = new Item(psi);
            return (HRESULT)HRESULTS.S_OK;
        }

        public virtual void RegisterOutOfProcess(RegistrationMode mode, string assemblyPath = null)
        {
            // None is rejected before anything is traced or registered; the same check guards
            // RegisterInProcess and Unregister.
            if (mode == RegistrationMode.None) throw new ArgumentException(null, nameof(mode));
            Trace(TraceLevel.Info, "mode: " + mode.ToString());
            // GetType() registers the concrete subclass, not Handler itself.
            ComServer.RegisterOutOfProcessComObject(mode, GetType(), assemblyPath);
        }

        public virtual void RegisterInProcess(RegistrationMode mode)
        {
            if (mode == RegistrationMode.None) throw new ArgumentException(null, nameof(mode));
            Trace(TraceLevel.Info, "mode: " + mode.ToString());
            ComServer.RegisterNetFrameworkInprocessComObject(mode, GetType(), null);
        }

        public virtual void Unregister(RegistrationMode mode)
        {
            if (mode == RegistrationMode.None) throw new ArgumentException(null, nameof(mode));
            Trace(TraceLevel.Info, "mode: " + mode.ToString());
            ComServer.UnregisterComObject(mode, GetType());
        }
        // IObjectWithSite
        HRESULT IObjectWithSite.SetSite(object pUnkSite)
        {
            // A null site is accepted and clears the stored one, after which GetSite answers
            // E_NOINTERFACE.
            Site = pUnkSite;
            return (HRESULT)HRESULTS.S_OK;
        }
        // IObjectWithSite
        HRESULT IObjectWithSite.GetSite(Guid riid, out IntPtr ppvSite)
        {
            if (Site == null)
            {
                ppvSite = IntPtr.Zero;
                return (HRESULT)HRESULTS.E_NOINTERFACE;
            }
            var iunk = IntPtr.Zero;
            try
            {
                // Any marshalling failure is swallowed and leaves iunk zero, which is then
                // reported as E_NOINTERFACE just like a missing site.
                iunk = Marshal.GetIUnknownForObject(Site);
            }
            catch
            {
            }
            if (iunk == IntPtr.Zero)
            {
                ppvSite = IntPtr.Zero;
                return (HRESULT)HRESULTS.E_NOINTERFACE;
            }
            // The HRESULT of QueryInterface for the requested interface id is returned as is, with
            // ppvSite holding the interface pointer on success.
            return (HRESULT)Marshal.QueryInterface(iunk, ref riid, out ppvSite);
        }
    }
}
