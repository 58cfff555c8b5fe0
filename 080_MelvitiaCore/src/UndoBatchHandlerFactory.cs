/*
 * Returns a new, empty undo batch handler on each call, so collected records are not shared
 * between batches.
 */
namespace Melvitia.Core
{
    internal sealed class UndoBatchHandlerFactory : IUndoBatchHandlerFactory
    {
        public IUndoBatchHandler CreateUndoBatchHandler()
        {
            return new UndoBatchHandler();
        }
    }
}
