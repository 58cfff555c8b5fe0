/*
 * Adapts GuiContext to IGuiContext by forwarding Run unchanged to one GuiContext created together
 * with each wrapper.
 */
using System;
using Autodesk.Common.Windows.Utils;
using Melvitia.Applications.Tray.Interfaces;
using System.Windows.Threading;

namespace Melvitia.Applications.Tray.Implementations
{
    internal class WrappedGuiContext : IGuiContext
    {
        private readonly GuiContext _context = new GuiContext();
        public Exception? Run(bool isSynchronous, nint parentWindowHandle, Action<Dispatcher>? threadInitializer, Action threadAction) => _context.Run(isSynchronous, parentWindowHandle, threadInitializer, threadAction);
    }
}
