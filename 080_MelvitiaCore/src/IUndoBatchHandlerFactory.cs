/*
 * Produces undo batch handlers on demand, with no arguments needed.
 */
namespace Melvitia.Core
{
    internal interface IUndoBatchHandlerFactory
    {
        IUndoBatchHandler CreateUndoBatchHandler();
    }
}
