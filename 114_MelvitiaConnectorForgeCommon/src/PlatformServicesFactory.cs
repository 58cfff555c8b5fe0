/*
 * Selects the services factory for the running operating system. Windows is checked first, then
 * macOS, and anything else, such as Linux, gets PlatformNotSupportedException. The platform check
 * runs on every call, and each branch returns that platform's lazily created singleton.
 */
namespace Melvitia.Connector.Forge.Common
{
    using Melvitia.Common.Utils;
    using System;
    using System.Runtime.InteropServices;

    internal class PlatformServicesFactory
    {
        private static readonly Lazy<PlatformServicesFactory> _lazy = new Lazy<PlatformServicesFactory>(() => new PlatformServicesFactory());

        private PlatformServicesFactory()
        { }

        public static PlatformServicesFactory Instance
        {
            get
            {
                return _lazy.Value;
            }
        }

        public static IServicesFactory GetServicesFactory()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return WindowsServicesFactory.Instance;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return OsxServicesFactory.Instance;
            }
            else
            {
                throw new PlatformNotSupportedException();
            }
        }
    }
}
