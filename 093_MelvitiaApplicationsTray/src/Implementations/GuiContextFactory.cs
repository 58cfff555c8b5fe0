/*
 * Each Create call returns a new WrappedGuiContext, so callers never share a context.
 */
using Autodesk.Common.Windows.Utils;
using Melvitia.Applications.Tray.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal class GuiContextFactory : IGuiContextFactory
    {
        public IGuiContext Create() => new WrappedGuiContext();
    }
}
