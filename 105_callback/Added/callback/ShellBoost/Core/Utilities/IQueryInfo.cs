using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    [ComImport, Guid("00021500-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IQueryInfo
    {
    }
}
