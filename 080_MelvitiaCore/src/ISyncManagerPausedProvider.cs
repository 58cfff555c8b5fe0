/*
 * Exposes whether the sync manager is currently paused.
 */
namespace Melvitia.Core
{
    public interface ISyncManagerPausedProvider
    {
        bool Paused { get; }
    }
}
