/*
 * Chooses which interactive handler to return on each read of Interactive. The choice follows the
 * UseOutOfProcessInteractiveHandler setting.
 */
using Melvitia.Applications.Tray;
using Melvitia.Server.Core;
using IInteractive = Melvitia.Server.Core.IInteractive;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class InteractiveProvider : IInteractiveProvider
    {
        private readonly ITrayConfigurationSettings _settings;
        private readonly System.Lazy<OopInteractiveHandler> _lazyOutOfProcessInteractiveHandler;
        private readonly System.Lazy<InteractiveHandler> _lazyInteractiveHandler;

        public InteractiveProvider(ITrayConfigurationSettings settings,
            System.Lazy<OopInteractiveHandler> lazyOutOfProcessInteractiveHandler,
            System.Lazy<InteractiveHandler> lazyInteractiveHandler)
        {
            _settings = settings;
            _lazyOutOfProcessInteractiveHandler = lazyOutOfProcessInteractiveHandler;
            _lazyInteractiveHandler = lazyInteractiveHandler;
        }

        public IInteractive Interactive
        {
            get
            {
                // The setting is checked on every access, so a change to it switches the returned
                // handler. Each Lazy creates its handler only on first use, so a handler that is
                // never chosen is never constructed.
                if (_settings.UseOutOfProcessInteractiveHandler)
                {
                    return _lazyOutOfProcessInteractiveHandler.Value;
                }

                return _lazyInteractiveHandler.Value;
            }
        }
    }
}
