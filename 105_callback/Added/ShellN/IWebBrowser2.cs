using System.Runtime.InteropServices;

namespace ShellN
{
    /// <summary>
    /// The automation interface of an Explorer window, reached late bound: the one call made on it
    /// (Quit) goes through its dispatch interface.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface IWebBrowser2
    {
        [DispId(300), PreserveSig]
        HRESULT Quit();
    }
}
