// Stand-in for the members of Vanara.PInvoke.Shell32 that the product calls: shell change
// notifications and item id lists. There is no Explorer here to tell, so SHChangeNotify hands each
// notification to the ChangeNotified event (one event per call, with the paths it names), and a PIDL
// is the absolute path it was made from.
using System;

namespace Vanara.PInvoke
{
    public static partial class Shell32
    {
        [Flags]
        public enum SHCNE : uint
        {
            SHCNE_RENAMEITEM = 0x00000001,
            SHCNE_CREATE = 0x00000002,
            SHCNE_DELETE = 0x00000004,
            SHCNE_MKDIR = 0x00000008,
            SHCNE_RMDIR = 0x00000010,
            SHCNE_ATTRIBUTES = 0x00000800,
            SHCNE_UPDATEDIR = 0x00001000,
            SHCNE_UPDATEITEM = 0x00002000,
            SHCNE_RENAMEFOLDER = 0x00020000,
            SHCNE_ASSOCCHANGED = 0x08000000,
        }

        [Flags]
        public enum SHCNF : uint
        {
            SHCNF_IDLIST = 0x0000,
            SHCNF_PATHW = 0x0005,
            SHCNF_FLUSH = 0x1000,
        }

        /// <summary>Raised for every change notification: event, flags and the two items (paths or null).</summary>
        public static event Action<SHCNE, SHCNF, string?, string?>? ChangeNotified;

        public static void SHChangeNotify(SHCNE wEventId, SHCNF uFlags, string? dwItem1, string? dwItem2) =>
            ChangeNotified?.Invoke(wEventId, uFlags, dwItem1, dwItem2);

        public static void SHChangeNotify(SHCNE wEventId, SHCNF uFlags, PIDL? dwItem1, PIDL? dwItem2) =>
            ChangeNotified?.Invoke(wEventId, uFlags, dwItem1?.Path, dwItem2?.Path);

        public static void SHChangeNotify(SHCNE wEventId, SHCNF uFlags, IntPtr dwItem1, IntPtr dwItem2) =>
            ChangeNotified?.Invoke(wEventId, uFlags, null, null);

        public static PIDL ILCreateFromPath(string pszPath) => new PIDL(System.IO.Path.GetFullPath(pszPath));
    }

    /// <summary>An item id list; here the absolute path it names.</summary>
    public sealed partial class PIDL : IDisposable
    {
        public PIDL(string path) => Path = path;

        public string Path { get; }

        public bool IsInvalid => string.IsNullOrEmpty(Path);

        public void Dispose()
        {
        }

        public override string ToString() => Path;
    }
}
