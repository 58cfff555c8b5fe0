using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Autodesk.Common.Windows.Utils;

/// <summary>
/// Turns on visual styles (version 6 of the common controls) for the windows made on this thread
/// until disposed, in a program whose manifest doesn't ask for them (a service, an add-in host).
/// Does nothing where there are no visual styles.
/// </summary>
public sealed class EnableThemingInScope : IDisposable
{
    private const int ActCtxFlagAssemblyDirectoryValid = 0x004;
    private const int ActCtxFlagResourceNameValid = 0x008;
    private static IntPtr _context = IntPtr.Zero;
    private static bool _contextCreated;
    private static readonly object ContextLock = new object();
    private IntPtr _cookie;

    /// <param name="initializeComctl32Library">Whether to also register the common-control classes (needed for task dialogs).</param>
    public EnableThemingInScope(bool initializeComctl32Library)
    {
        if (Environment.OSVersion.Platform != PlatformID.Win32NT || !OSFeature.Feature.IsPresent(OSFeature.Themes) || !EnsureActivationContext())
            return;
        if (!ActivateActCtx(_context, out _cookie))
            _cookie = IntPtr.Zero;
        else if (initializeComctl32Library)
            InitCommonControls();
    }

    public void Dispose()
    {
        if (_cookie == IntPtr.Zero)
            return;
        DeactivateActCtx(0, _cookie);
        _cookie = IntPtr.Zero;
    }

    /// <summary>Makes, once, an activation context from the manifest inside System.Windows.Forms, which names the version 6 controls.</summary>
    private static bool EnsureActivationContext()
    {
        lock (ContextLock)
        {
            if (_contextCreated)
                return _context != IntPtr.Zero;
            _contextCreated = true;
            var formsAssembly = typeof(Form).Assembly.Location;
            var context = new ActCtx
            {
                cbSize = Marshal.SizeOf(typeof(ActCtx)),
                lpSource = formsAssembly,
                lpResourceName = (IntPtr)101,
                lpAssemblyDirectory = Path.GetDirectoryName(formsAssembly),
                dwFlags = ActCtxFlagAssemblyDirectoryValid | ActCtxFlagResourceNameValid,
            };
            var handle = CreateActCtx(ref context);
            _context = handle == new IntPtr(-1) ? IntPtr.Zero : handle;
            return _context != IntPtr.Zero;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct ActCtx
    {
        public int cbSize;
        public int dwFlags;
        public string lpSource;
        public ushort wProcessorArchitecture;
        public ushort wLangId;
        public string? lpAssemblyDirectory;
        public IntPtr lpResourceName;
        public string? lpApplicationName;
        public IntPtr hModule;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern IntPtr CreateActCtx(ref ActCtx context);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool ActivateActCtx(IntPtr context, out IntPtr cookie);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool DeactivateActCtx(int flags, IntPtr cookie);

    [DllImport("comctl32.dll")]
    private static extern void InitCommonControls();
}
