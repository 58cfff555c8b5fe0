// Stand-in (continued): a PIDL handed over as a native pointer. Here such a pointer points at the
// zero-terminated UTF-16 path that the id list names; a null pointer is the empty id list.
using System;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
    public sealed partial class PIDL
    {
        public PIDL(IntPtr pidl, bool own = false, bool clone = false) => Path = pidl == IntPtr.Zero ? string.Empty : Marshal.PtrToStringUni(pidl) ?? string.Empty;

        public static explicit operator PIDL(IntPtr pidl) => new PIDL(pidl);

        public static bool operator ==(PIDL? left, PIDL? right) => string.Equals(left?.Path ?? string.Empty, right?.Path ?? string.Empty, StringComparison.OrdinalIgnoreCase);

        public static bool operator !=(PIDL? left, PIDL? right) => !(left == right);

        public override bool Equals(object? obj) => obj is PIDL other && this == other;

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Path);
    }
}
