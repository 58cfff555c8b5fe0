using System.Runtime.InteropServices;

namespace ShellN
{
    /// <summary>The service identifier that gives an Explorer window's automation object.</summary>
    [ComImport, Guid("0002DF05-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface IWebBrowserApp
    {
    }
}
