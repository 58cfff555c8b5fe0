/*
 * Combines several exception-mapper add-ins into one: the first add-in, in enumeration order,
 * whose answer isn't Unknown decides the result.
 */
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    internal sealed class RemoteToLocalExceptionMapper : IRemoteToLocalExceptionMapper
    {
        public RemoteToLocalExceptionMapper(IEnumerable<IRemoteToLocalExceptionMapperAddIn>? mapperAddins)
        {
            _mapperAddins = mapperAddins ?? throw new ArgumentNullException(nameof(mapperAddins));
        }

        public RemoteToLocalExceptionType MapException(Exception? exception)
        {
            // Order matters, because a later add-in never sees an exception an earlier one
            // classified. A null exception is offered to the add-ins too, and with an empty set of
            // add-ins every call returns Unknown.
            foreach (IRemoteToLocalExceptionMapperAddIn addin in _mapperAddins)
            {
                RemoteToLocalExceptionType type = addin.MapException(exception);

                if (type != RemoteToLocalExceptionType.Unknown)
                {
                    return type;
                }
            }

            return RemoteToLocalExceptionType.Unknown;
        }

        private readonly IEnumerable<IRemoteToLocalExceptionMapperAddIn> _mapperAddins;
    }
}
