/*
 * Produces IGuiContext instances, which run actions on a thread with a Dispatcher.
 */
namespace Melvitia.Applications.Tray.Implementations
{
    internal interface IGuiContextFactory
    {
        IGuiContext Create();
    }
}
