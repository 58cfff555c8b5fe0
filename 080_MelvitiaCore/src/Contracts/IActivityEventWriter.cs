/*
 * Writes one activity event from a category, an operation and a generically typed payload.
 */
using Melvitia.Core.ActivityLogger;

namespace Melvitia.Core.Contracts
{
    public interface IActivityEventWriter
    {
        void WriteEvent<TPayload>(ActivityCategory category, ActivityOperation operation, TPayload payload);
    }
}
