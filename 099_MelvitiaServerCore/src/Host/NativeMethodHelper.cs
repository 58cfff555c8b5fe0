/*
 * Adapts the static Applications.AssociatedExecutableForExtension lookup to the
 * INativeMethodHelper interface, forwarding each call straight through with no handling of its
 * own.
 */
using Melvitia.Server.Core.Host.Interfaces;
using Autodesk.Common.Windows.Win32.NativeHelpers;

namespace Melvitia.Server.Core.Host
{
    using Applications = Autodesk.Common.Windows.Win32.NativeHelpers.Applications;

    internal sealed class NativeMethodHelper : INativeMethodHelper
    {
        public string AssociatedExecutableForExtension(string extension)
        {
            return Applications.AssociatedExecutableForExtension(extension);
        }
    }
}
