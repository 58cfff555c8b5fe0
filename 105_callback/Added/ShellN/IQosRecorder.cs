using System.Runtime.InteropServices;

namespace ShellN
{
    /// <summary>
    /// The quality-of-service recorder that the placeholder calls accept; always passed as null.
    /// </summary>
    [ComImport, Guid("00000000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IQosRecorder
    {
    }
}
